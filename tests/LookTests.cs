/*
 * Exercises the look components in a simulated scene: colour tweens on submaterials, layer
 * switching, lens flares, model swapping, global render settings, rotation, texture scrolling,
 * quality selection from device figures, menu scaling and shader refinding. Each test wires its
 * GameObjects by hand, often keeping them inactive until every field is set. It then steps frames
 * with Frames.Play and asserts on the Unity state the components leave behind.
 */
using UnityEngine;
using Xunit;

public class LookTests : SceneTest
{
	static Material NewMaterial()
	{
		// Each call returns a distinct material, so a test can tell which one a component changed.
		return new Material(Shader.Find("Diffuse"));
	}

	static readonly Color Red = new Color(1, 0, 0, 1), Blue = new Color(0, 0, 1, 1);

	[Fact]
	public void ColorButtonsShowTheirColourAndTweenTheListedProperties()
	{
		// Only index 1 is listed in SubmaterialIndexes, so untouched must keep its default colour
		// through every change.
		Material untouched = NewMaterial(), painted = NewMaterial();
		GameObject car = new GameObject("car", typeof(Renderer));
		car.renderer.sharedMaterials = new[] { untouched, painted };
		GameObject holder = new GameObject("colors");
		// The holder stays inactive until the button is wired, and on activation the label and
		// sprite already show ColorSection 1, Blue.
		holder.SetActive(false);
		BLColorChanger changer = holder.AddComponent<BLColorChanger>();
		changer.GameObjectToChange = car;
		changer.SubmaterialIndexes = new[] { 1 };
		changer.ColorsToChange = new[] { Paint("Red", Red), Paint("Blue", Blue) };
		BLColorChangerButton button = holder.AddComponent<BLColorChangerButton>();
		button.colorChanger = changer;
		button.ColorSection = 1;
		button.labelObject = holder.AddComponent<UILabel>();
		button.spriteObject = holder.AddComponent<UISprite>();
		holder.SetActive(true);
		Assert.Equal("Blue", button.labelObject.text);
		Assert.Equal(Blue, button.spriteObject.color);

		button.SetColor();
		// After 25 frames the tween is mid-way, with blue strictly between 0.1 and 0.9. After 51
		// frames both listed properties equal Blue exactly.
		Frames.Play(25);
		Assert.InRange(painted.GetColor("_Color").b, 0.1f, 0.9f);
		Frames.Play(26);
		Assert.Equal(new[] { Blue, Blue, default(Color) }, new[] { painted.GetColor("_Color"), painted.GetColor("_Tint"), untouched.GetColor("_Color") });

		// Holding A moves painted from Blue to Red, and holding S moves it back to Blue. Each
		// change settles within 60 idle frames.
		Input.SetKey(KeyCode.A, true);
		Frames.Play(3);
		Input.SetKey(KeyCode.A, false);
		Frames.Play(60);
		Assert.Equal(Red, painted.GetColor("_Color"));

		Input.SetKey(KeyCode.S, true);
		// S is held only across a single Frames.Play() call, unlike the three frames used for A.
		Frames.Play();
		Input.SetKey(KeyCode.S, false);
		Frames.Play(60);
		Assert.Equal(Blue, painted.GetColor("_Color"));
	}

	/// <summary>
	/// Builds a palette entry that drives both _Color and _Tint to one colour, matching the two
	/// properties checked after the tween.
	/// </summary>
	static ObjectMaterialColor Paint(string name, Color color)
	{
		return new ObjectMaterialColor { ColorName = name, UIColor = color, propertyColors = new[] {
			new MaterialPropertyColor { Property = "_Color", FinalColor = color }, new MaterialPropertyColor { Property = "_Tint", FinalColor = color } } };
	}

	[Fact]
	public void LayersUpToTheCurrentOneShowTheirRenderersLightsAndFlares()
	{
		// Each layer has a renderer and a child lamp with a Light and a LensFlare.
		GameObject[] layers = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			layers[i] = new GameObject("layer", typeof(Renderer));
			new GameObject("lamp", typeof(Light), typeof(LensFlare)).transform.parent = layers[i].transform;
		}
		BLLayersSwitch layersSwitch = new GameObject("layers", typeof(BLLayersSwitch)).GetComponent<BLLayersSwitch>();
		layersSwitch.layerObjects = layers;
		BLLayersSwitchButton button = new GameObject("button", typeof(BLLayersSwitchButton)).GetComponent<BLLayersSwitchButton>();
		button.blLayersSwitch = layersSwitch;
		button.LayerIndex = 1;
		// Before any button press only layer 0 shows, even though the button's LayerIndex is 1.
		Frames.Play();
		Assert.Equal(new[] { true, false, false, false }, System.Array.ConvertAll(layers, Shown));

		// SetLayerIndex takes effect with no frame stepped, showing layers 0 and 1. Setting
		// CurrentLayer to 3 directly shows all four layers.
		button.SetLayerIndex();
		Assert.Equal(new[] { true, true, false, false }, System.Array.ConvertAll(layers, Shown));
		layersSwitch.CurrentLayer = 3;
		Assert.Equal(new[] { true, true, true, true }, System.Array.ConvertAll(layers, Shown));
	}

	static bool Shown(GameObject layer)
	{
		// A layer counts as shown only when both its renderer and its light are enabled. The flare
		// must match the light in either state.
		bool renderer = layer.renderer.enabled, light = layer.GetComponentInChildren<Light>().enabled;
		Assert.Equal(light, layer.GetComponentInChildren<LensFlare>().enabled);
		return renderer && light;
	}

	[Fact]
	public void LensFlaresSwitchOffOnAndToggle()
	{
		BLLensFlaresControl control = new GameObject("flares", typeof(BLLensFlaresControl)).GetComponent<BLLensFlaresControl>();
		control.lensFlares = new[] { new GameObject("a", typeof(LensFlare)).GetComponent<LensFlare>(), new GameObject("b", typeof(LensFlare)).GetComponent<LensFlare>() };

		// LensOff and LensOn set both the status and every flare. LensSwitch flips from whatever
		// lensFlareStatus holds.
		control.LensOff();
		Assert.Equal(new object[] { ActionStates.Off, false, false }, new object[] { control.lensFlareStatus, control.lensFlares[0].enabled, control.lensFlares[1].enabled });
		control.LensOn();
		Assert.Equal(new object[] { ActionStates.On, true, true }, new object[] { control.lensFlareStatus, control.lensFlares[0].enabled, control.lensFlares[1].enabled });
		control.LensSwitch();
		Assert.Equal(new object[] { ActionStates.Off, false, false }, new object[] { control.lensFlareStatus, control.lensFlares[0].enabled, control.lensFlares[1].enabled });
		control.LensSwitch();
		Assert.Equal(new object[] { ActionStates.On, true, true }, new object[] { control.lensFlareStatus, control.lensFlares[0].enabled, control.lensFlares[1].enabled });
	}

	[Fact]
	public void AModelButtonReplacesEachObjectWithACopyInItsPlace()
	{
		GameObject stand = new GameObject("stand");
		// The stand at y 1 and old at local x 2 give the world position (2, 1, 0). The copy must
		// take that position, the same parent and scale 3.
		stand.transform.position = new Vector3(0, 1, 0);
		GameObject old = new GameObject("old");
		old.transform.parent = stand.transform;
		old.transform.localPosition = new Vector3(2, 0, 0);
		old.transform.localScale = new Vector3(3, 3, 3);
		GameObject sedan = new GameObject("sedan"), truck = new GameObject("truck");
		new GameObject("wheel", typeof(Renderer)).transform.parent = truck.transform;
		BLObjectChanger changer = new GameObject("changer", typeof(BLObjectChanger)).GetComponent<BLObjectChanger>();
		changer.objectsToChange = new[] { old };
		changer.objectModels = new[] { sedan, truck };
		BLObjectChangerButton button = new GameObject("button", typeof(BLObjectChangerButton)).GetComponent<BLObjectChangerButton>();
		button.blObjectChanger = changer;
		button.blObjectIndex = 1;

		// blObjectIndex 1 selects truck. After a frame the copy sits in objectsToChange[0], and
		// old is destroyed, which Unity's bool conversion reports as false.
		button.ChangeObject();
		Frames.Play();
		GameObject copy = changer.objectsToChange[0];
		Assert.False(old);
		Assert.Equal(1, changer.CurrentModel);
		Assert.Equal(new object[] { "truck(Clone)", stand.transform, "(2.0, 1.0, 0.0)", 3f }, new object[] { copy.name, copy.transform.parent, copy.transform.position.ToString(), copy.transform.localScale.x });
		// The wheel child shows that the model's whole hierarchy is copied, not just its root.
		Assert.NotNull(copy.GetComponentInChildren<Renderer>());
	}

	[Fact]
	public void GlobalSettingsPushAmbientLightFogAndSkyboxToRenderSettings()
	{
		BLGlobalSettings settings = BLGlobalSettings.Instance;
		// Before any setting is changed, ambient light is expected to be white.
		Assert.Equal(Color.white, RenderSettings.ambientLight);

		settings.GlobalAmbientLightColor = Red;
		settings.FogEnabled = true;
		settings.FogColor = Blue;
		settings.FogDensity = 0.2f;
		// Ambient and fog values reach RenderSettings after one frame, while the skybox below is
		// checked with no frame stepped.
		Frames.Play();
		Assert.Equal(new object[] { Red, true, Blue, 0.2f }, new object[] { RenderSettings.ambientLight, RenderSettings.fog, RenderSettings.fogColor, RenderSettings.fogDensity });

		Material sky = NewMaterial();
		settings.SkyboxMaterial = sky;
		Assert.Same(sky, RenderSettings.skybox);
	}

	[Fact]
	public void RotationTurnsAtItsSpeedTimesTheMultiplierAboutAnAxisThatMayChange()
	{
		BLSimpleObjectRotation rotation = new GameObject("fan", typeof(BLSimpleObjectRotation)).GetComponent<BLSimpleObjectRotation>();
		rotation.RotationSpeed = 90;
		// Speed 90 times multiplier 0.5 over 10 frames of 0.1 s gives 45 degrees about y.
		// Switching the axis to Right then adds 45 about x and keeps the earlier y turn.
		BLGlobalSettings.Instance.AdditionalTimeMultipler = 0.5f;
		Frames.Play(10, 0.1f);
		Assert.Equal("(0.0, 45.0, 0.0)", rotation.transform.localRotation.eulerAngles.ToString());

		rotation.RotationAxis = BLSimpleObjectRotation.RotationAxises.Right;
		Frames.Play(10, 0.1f);
		Assert.Equal("(45.0, 45.0, 0.0)", rotation.transform.localRotation.eulerAngles.ToString());
	}

	[Fact]
	public void TextureScrollChangesEnvironmentAndScrollsByTheMultiplier()
	{
		Material water = NewMaterial();
		GameObject river = new GameObject("river", typeof(Renderer));
		river.SetActive(false);
		river.renderer.sharedMaterials = new[] { water };
		BLSimpleTextureScrollControl scroll = river.AddComponent<BLSimpleTextureScrollControl>();
		// These are parallel arrays. Index 0 is the starting environment (Env/Day, lightmap 3,
		// scroll 0.5), and index 1 is the one the button selects.
		scroll.EnvTextures = new[] { "Env/Day", "Env/Night" };
		scroll.TextureProps = new[] { "_MainTex", "_Detail" };
		scroll.ScrollValues = new[] { 0.5f, 2f };
		scroll.lightmapIndexes = new[] { 3, 4 };
		river.SetActive(true);
		BLSimpleTextureScrollControlButton button = new GameObject("night", typeof(BLSimpleTextureScrollControlButton)).GetComponent<BLSimpleTextureScrollControlButton>();
		button.scrollControl = scroll;
		button.scrollTextureIndex = 1;
		// The expected _ScrollY of 6 equals speedValue 3 times ScrollValues[1], which is 2.
		button.speedValue = 3;
		Assert.Equal(new object[] { "Env/Day", 3, 0.5f }, new object[] { water.GetTexture("_MainTex").name, river.renderer.lightmapIndex, scroll.ScrollValue });

		button.SetTextureIndex();
		button.SetRotationValue();
		Frames.Play();
		// Every listed texture property receives the Night texture, not only _MainTex.
		Assert.Equal(new object[] { "Env/Night", "Env/Night", 4, 6f, 1 }, new object[] { water.GetTexture("_MainTex").name, water.GetTexture("_Detail").name, river.renderer.lightmapIndex, water.GetFloat("_ScrollY"), scroll.CurrentEnvironment });
	}

	[Theory]
	[InlineData(5, 1, 128, 1920, 1080, 0, 100)]
	[InlineData(5, 1, 256, 1280, 720, 1, 200)]
	[InlineData(30, 4, 512, 1280, 720, 2, 300)]
	public void QualityFollowsTheDeviceFigures(int shaderLevel, int cores, int memory, int width, int height, int level, int lod)
	{
		SystemInfo.graphicsShaderLevel = shaderLevel;
		SystemInfo.processorCount = cores;
		SystemInfo.graphicsMemorySize = memory;
		Screen.width = width;
		Screen.height = height;
		new GameObject("camera", typeof(BLQualityManager));
		Frames.Play();
		Assert.Equal(new[] { level, lod }, new[] { QualitySettings.GetQualityLevel(), Shader.globalMaximumLOD });
	}

	[Fact]
	public void TheMenuScalesItsWidgetsWithTheScreenAndRepositionsItsTable()
	{
		GameObject menu = new GameObject("menu", typeof(UITable));
		UIWidget[] items = new UIWidget[2];
		for (int i = 0; i < 2; i++)
		{
			items[i] = new GameObject("item" + i, typeof(UIWidget)).GetComponent<UIWidget>();
			items[i].width = 100;
			items[i].height = 40;
			items[i].transform.parent = menu.transform;
		}
		menu.AddComponent<BLMenuReposition>();
		// At 1920×1080 the 100×40 items grow to 150×60, a factor of 1.5 that matches both
		// 1920/1280 and 1080/720. The table then stacks item1 60 below item0, and at 1280×720 the
		// items return to 100×40.
		Screen.width = 1920;
		Screen.height = 1080;
		Frames.Play();
		Assert.Equal(new[] { 150, 60, 150, 60 }, new[] { items[0].width, items[0].height, items[1].width, items[1].height });
		Assert.Equal(-60f, items[1].transform.localPosition.y);

		Screen.width = 1280;
		Screen.height = 720;
		Frames.Play();
		Assert.Equal(new[] { 100, 40 }, new[] { items[1].width, items[1].height });
	}

	[Fact]
	public void ShadersAreRefoundByName()
	{
		// A material built from the loaded shader holds a different instance than Shader.Find
		// returns. After one frame the fixer has reassigned the material to the shader found by
		// name.
		Material door = new Material((Shader)Resources.Load("Custom/Door", typeof(Shader)));
		new GameObject("door", typeof(Renderer)).renderer.sharedMaterials = new[] { door };
		Assert.NotSame(Shader.Find("Custom/Door"), door.shader);

		new GameObject("fixer", typeof(BLShadersFixAndBake));
		Frames.Play();
		Assert.Same(Shader.Find("Custom/Door"), door.shader);
	}
}
