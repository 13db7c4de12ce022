// The start: plays the engine's part for one scene. It starts the cloud stand-in, builds the
// scene's objects as a scene file would, then plays it as the camera and the user.
using System;
using System.IO;
using System.Linq;
using Cloud;
using Common.Log;
using Communication;
using TouchScript.Gestures;
using UnityEngine;

// Directory.CreateTempSubdirectory makes a new, uniquely named folder on each call, so every run
// starts with no files or data from an earlier run.
string folder = Directory.CreateTempSubdirectory("ar-viewer").FullName;
string served = Directory.CreateDirectory(Path.Combine(folder, "served")).FullName;
// A blank 1x1 PNG: the placeholder art of the bundle's picture.
File.WriteAllBytes(Path.Combine(served, "door-card.png"), Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg=="));
// The bundle's content is a short text, written as 11 bytes.
File.WriteAllText(Path.Combine(served, "door.bundle"), "door bundle");

CloudService cloud = CloudService.Start(served);
// The record's id, image-1, matches the bundleImage of the card's bundle object below, and its
// name matches the PNG file written above.
cloud.Add("files", new System.Collections.Generic.Dictionary<string, string> {
	{ "id", "image-1" }, { "name", "door-card" }, { "url", "https://api.cloud.appcelerator.com/door-card.png" }, { "imageVersion", "1" } });
BLAssetBundlesManager.TitaniumApiKey = "example-key";
WebObjectBase.Logger = new Logger(Console.Out);
Application.persistentDataPath = Path.Combine(folder, "data");

// The image target holding the door.
GameObject target = new GameObject("ImageTarget");
target.SetActive(false);
TrackableBehaviour trackable = target.AddComponent<TrackableBehaviour>();
DefaultTrackableEventHandler handler = target.AddComponent<DefaultTrackableEventHandler>();
GameObject door = new GameObject("Door");
// Parenting the door before adding its components makes it inactive along with the target, so the
// door's Awake calls wait too.
door.transform.parent = target.transform;
door.AddComponent<Renderer>();
TapGesture tap = door.AddComponent<TapGesture>();
BLDoorController doorController = door.AddComponent<BLDoorController>();
target.SetActive(true);

// The info panel, tied to the target's handler.
GameObject panel = new GameObject("InfoPanel");
panel.SetActive(false);
UIWidget panelWidget = panel.AddComponent<UIWidget>();
BLPanelVisibilityController visibility = panel.AddComponent<BLPanelVisibilityController>();
// The handler is set while the panel is still inactive, so it is already there when the panel's
// Awake runs on SetActive(true).
visibility.TrackableEventHander = handler;
visibility.InteractionTime = 0.5f;
panel.SetActive(true);

// The bundle card.
GameObject card = new GameObject("BundleCard");
card.SetActive(false);
BLAssetBundleController bundleCard = card.AddComponent<BLAssetBundleController>();
bundleCard.BundleTextureView = card.AddComponent<UITexture>();
bundleCard.NameLabelView = card.AddComponent<UILabel>();
bundleCard.LoadButtonView = card.AddComponent<UIButton>();
bundleCard.DownloadButtonView = card.AddComponent<UIButton>();
bundleCard.assetBundleObject = new BLAssetBundleObject { id = "bundle-1", name = "Door", bundleImage = "image-1", url = "https://api.cloud.appcelerator.com/door.bundle", bundleVersion = 1 };
card.SetActive(true);

// The first of these frames runs Start on every active behaviour. The 30 frames of 0.02 seconds
// each give 0.6 seconds of game time before the target is tracked.
Frames.Play(30, 0.02f);
trackable.SetStatus(TrackableBehaviour.Status.TRACKED);
Console.WriteLine("The camera finds the target: door renderer on = {0}", door.renderer.enabled);

tap.SetState(Gesture.GestureState.Recognized);
// 60 frames of 0.02 seconds give the tapped door 1.2 seconds of game time before its angle is
// read.
Frames.Play(60, 0.02f);
Console.WriteLine("A tap on the door: angle {0}, status {1}", door.transform.localRotation.eulerAngles.y, doorController.ActionStatus);

visibility.Interact();
// 30 frames of 0.02 seconds are 0.6 seconds, more than the 0.5 seconds set as InteractionTime.
Frames.Play(30, 0.02f);
Console.WriteLine("A click on the panel: alpha {0}, status {1}", panelWidget.alpha, visibility.CurrentActionStatus);

bundleCard.UpdateBundleView();
// A coroutine started during a frame takes its next step only in a later frame, so two frames are
// played here.
Frames.Play(2, 0.02f);
// The cached image is read back as the first row of the BLAssetBundleImage table.
BLAssetBundleImage row = MonoSingleton<BLAssetBundlesManager>.Instance.SQLLiteConnection.Table<BLAssetBundleImage>().First();
Console.WriteLine("The card's view: label {0}, texture {1}x{2}, cached image {3} at {4}", bundleCard.NameLabelView.text,
                  bundleCard.BundleTextureView.mainTexture.width, bundleCard.BundleTextureView.mainTexture.height, row.id, row.localPath);

bundleCard.LoadSceneFromBundle();
Frames.Play(2, 0.02f);
// The saved bundle file is named by the bundle object's id, bundle-1, under the manager's
// ApplicationResourcesPath.
string bundleFile = MonoSingleton<BLAssetBundlesManager>.Instance.ApplicationResourcesPath + "bundle-1";
Console.WriteLine("The bundle's download: status {0}, saved {1} ({2} bytes)", bundleCard.assetStatus, bundleFile, new FileInfo(bundleFile).Length);

trackable.SetStatus(TrackableBehaviour.Status.NOT_FOUND);
Frames.Play(1, 0.02f);
Console.WriteLine("The camera loses the target: panel alpha {0}, status {1}, door renderer on = {2}", panelWidget.alpha, visibility.CurrentActionStatus, door.renderer.enabled);

Frames.Quit();
cloud.Stop();
return 0;
