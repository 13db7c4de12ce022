/*
 * Round-trip tests of the Communication calls against the fake cloud service from CloudTest. Each
 * call returns the raw answer; First and Records from the base class pick records out of it under
 * the given key. Key, Log and Service belong to the base class. Several tests rely on order: a
 * login must come before calls that act on the current user, and calls made through a callback are
 * run by Answer, which returns what the callback received.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Communication;
using UnityEngine;
using Xunit;

public class CommunicationTests : CloudTest
{
	/// <summary>
	/// Stored records are expected to hold these tags joined as red,big and the fields as the JSON
	/// text of the dictionary.
	/// </summary>
	static readonly List<string> Tags = new List<string> { "red", "big" };
	static readonly Dictionary<string, string> Fields = new Dictionary<string, string> { { "color", "red" } };

	[Fact]
	public void UsersCreateUpdateTheProfileAndThePasswordThenDelete()
	{
		string id = (string)First(Users.Create(Key, "ann@example.com", "secret", "secret", "ann", "Ann", "Lee", Tags, Fields), "users")["id"];
		// Update and Delete below take no user id, so this login decides whom they change.
		Users.Login(Key, "ann@example.com", "secret");

		var profile = First(Users.Update(Key, "ann@example.com", "annie", "Anne"), "users");
		// The stored profile keeps the fields that were sent, password_confirmation included.
		Assert.Equal(new object[] { id, "annie", "Anne", "Lee", "red,big", "{\"color\":\"red\"}", "secret" },
		             new[] { "id", "username", "first_name", "last_name", "tags", "custom_fields", "password_confirmation" }.Select(f => profile[f]));
		// The two-string Update changes the password of the logged-in user.
		Assert.Equal("changed", First(Users.Update(Key, "changed", "changed"), "users")["password"]);

		Assert.Equal(id, First(Users.Delete(Key), "users")["id"]);
		// After the delete, both Show by id and ShowMe find no user.
		Assert.Empty(Records(Users.Show(Key, id), "users"));
		Assert.Empty(Records(Users.ShowMe(Key), "users"));
	}

	[Fact]
	public void UsersShowMeFollowsTheLoginUntilLogout()
	{
		Users.Create(Key, "bob@example.com", "pw123", "pw123", "bob");
		// A wrong password and an empty login both answer an empty string and log the 400 status.
		Assert.Equal("", Users.Login(Key, "bob", "wrong"));
		Assert.Equal("", Users.Login(Key, "", "pw123"));
		Assert.Contains("(400)", Log.ToString());

		string id = (string)First(Users.Login(Key, "bob", "pw123"), "users")["id"];
		Assert.Equal(id, First(Users.ShowMe(Key), "users")["id"]);

		Users.Logout(Key);
		// After Logout, ShowMe finds no user.
		Assert.Empty(Records(Users.ShowMe(Key), "users"));
	}

	[Fact]
	public void UsersShowSearchAndQueryFindTheStoredUsers()
	{
		string ann = (string)First(Users.Create(Key, "ann@example.com", "pw", "pw", "ann"), "users")["id"];
		string bob = (string)First(Users.Create(Key, "bob@example.com", "pw", "pw", "bob"), "users")["id"];
		var byName = new Dictionary<string, string> { { "username", "bob" } };

		Assert.Equal("ann", First(Users.Show(Key, ann), "users")["username"]);
		Assert.Equal(2, Records(Users.Show(Key, new List<string> { ann, bob }), "users").Count);
		Assert.Equal(2, Records(Users.Search(Key, "a"), "users").Count);
		// Three Query overloads (paged with a where dictionary, raw JSON text, and a where
		// dictionary alone) must all find bob.
		Assert.Equal(bob, First(Users.Query(Key, 10, 0, byName), "users")["id"]);
		Assert.Equal(bob, First(Users.Query(Key, "{\"username\":\"bob\"}"), "users")["id"]);
		Assert.Equal(bob, First(Users.Query(Key, byName), "users")["id"]);
	}

	[Fact]
	public void EventsCreateUpdateShowAndDelete()
	{
		// A local time built from a universal instant, so the stored start_time must come back in
		// universal time with +0000.
		DateTime start = new DateTimeOffset(2026, 5, 1, 12, 30, 0, TimeSpan.Zero).LocalDateTime;
		var created = First(Events.Create(Key, "party", start, 3600, tags: Tags), "events");
		string id = (string)created["id"];
		Assert.Equal("2026-05-01T12:30:00+0000", created["start_time"]);

		Events.Update(Key, id, "dance", details: "loud");
		var shown = First(Events.Show(Key, id), "events");
		// The duration comes back as the string 3600.
		Assert.Equal(new object[] { "dance", "loud", "3600" }, new[] { shown["name"], shown["details"], shown["duration"] });
		Assert.Equal(id, First(Events.Show(Key, new List<string> { id }), "events")["id"]);
		Assert.Equal(id, First(Events.ShowOccurrences(Key, id), "events")["id"]);

		// The false argument is passed to Delete as is; afterwards Show finds nothing.
		Events.Delete(Key, id, false);
		Assert.Empty(Records(Events.Show(Key, id), "events"));
	}

	[Fact]
	public void EventsQueryAndSearchFindTheStoredEvents()
	{
		DateTime start = DateTime.UtcNow;
		Events.Create(Key, "party", start.AddDays(1));
		// The meetup starts now and the party a day later, so searches from this start time find
		// the meetup.
		Events.Create(Key, "C++ meetup", start);
		var meetup = new Dictionary<string, string> { { "name", "C++ meetup" } };

		Assert.Equal("C++ meetup", First(Events.Query(Key, meetup), "events")["name"]);
		Assert.Equal("C++ meetup", First(Events.Query(Key, 5, 0, meetup), "events")["name"]);
		Assert.Equal("C++ meetup", First(Events.QueryOccurrences(Key, meetup), "events")["name"]);
		Assert.Single(Records(Events.QueryOccurrences(Key, 5, 0, meetup), "events"));
		Assert.Equal("C++ meetup", First(Events.Search(Key, "t", startTime: start), "events")["name"]);
		Assert.Single(Records(Events.SearchOccurrences(Key, "t", startTime: start, endTime: start), "events"));
		Events.Search(Key, "rock & roll", latitude: -33.9, longitude: 18.45);
		// The ampersand and spaces in the query are percent-encoded, and the coordinates are
		// written with a dot.
		Assert.EndsWith("&q=rock%20%26%20roll&latitude=-33.9&longitude=18.45", Service.Requests.Last().Path);
	}

	[Fact]
	public void CustomObjectsCreateUpdateShowQueryAndDelete()
	{
		// The custom object's class name car is also the key its records come back under.
		string first = (string)First(CustomObjects.Create(Key, "car", Fields, Tags, userID: "u1"), "car")["id"];
		string second = (string)First(CustomObjects.Create(Key, "car", userID: "u2"), "car")["id"];
		string third = (string)First(CustomObjects.Create(Key, "car", userID: "u3"), "car")["id"];

		CustomObjects.Update(Key, "car", first, new Dictionary<string, string> { { "color", "blue" } });
		// The update replaces the fields, so the stored JSON holds only blue.
		Assert.Equal("{\"color\":\"blue\"}", First(CustomObjects.Show(Key, "car", first), "car")["fields"]);
		Assert.Equal(second, First(CustomObjects.Query(Key, "car", new Dictionary<string, string> { { "user_id", "u2" } }), "car")["id"]);

		CustomObjects.Delete(Key, "car", first, false);
		// Delete takes one id or a list of ids; after both, none of the three remains.
		CustomObjects.Delete(Key, "car", new List<string> { second, third }, false);
		Assert.Empty(Records(CustomObjects.Show(Key, "car", new List<string> { first, second, third }), "car"));
	}

	[Fact]
	public void MessagesCreateReplyShowAndDelete()
	{
		var sent = First(Messages.Create(Key, new List<string> { "u1", "u2" }, "hello", "hi"), "messages");
		string id = (string)sent["id"];
		// The recipient ids come back joined with commas.
		Assert.Equal("u1,u2", sent["to_ids"]);
		// A reply refers to the message it answers by message_id.
		Assert.Equal(id, First(Messages.Reply(Key, id, "back"), "messages")["message_id"]);
		string other = (string)First(Messages.Create(Key, new List<string> { "u3" }, "other"), "messages")["id"];

		Assert.Equal("hello", First(Messages.Show(Key, id), "messages")["body"]);
		foreach (string list in new[] { Messages.ShowInbox(Key), Messages.ShowSent(Key), Messages.ShowThreads(Key) })
		{
			// The two messages and the reply make three in each list.
			Assert.Equal(3, Records(list, "messages").Count);
		}
		// The thread holds the first message and its reply, not the other message.
		Assert.Equal(2, Records(Messages.ShowThread(Key, id), "messages").Count);

		// Deleting the thread leaves only the other message in the inbox.
		Messages.DeleteThread(Key, id);
		Assert.Equal(other, First(Messages.ShowInbox(Key), "messages")["id"]);
		Assert.Equal(other, First(Messages.Delete(Key, other), "messages")["id"]);
		Assert.Empty(Records(Messages.ShowInbox(Key), "messages"));
	}

	[Fact]
	public void PlacesCreateSendsTagsFieldsAndUserAndQueryFindsThem()
	{
		var place = First(Places.Create(Key, "park", Tags, Fields, "u1"), "places");
		// The country comes back as Russia though the call passes none.
		Assert.Equal(new object[] { "park", "Russia", "red,big", "{\"color\":\"red\"}", "u1" },
		             new[] { "name", "country", "tags", "custom_fields", "user_id" }.Select(f => place[f]));

		Assert.Equal(place["id"], First(Places.Query(Key, new Dictionary<string, string> { { "name", "park" } }), "places")["id"]);
	}

	[Fact]
	public void CallbackFormsHandTheAnswerToTheirCallback()
	{
		// Answer runs the callback form and hands back the string the callback received.
		var place = First(Answer(callback => Places.Create(callback, Key, "park", Tags, Fields, "u1")), "places");
		Assert.Equal("u1", place["user_id"]);
		Assert.Equal("red,big", place["tags"]);

		Assert.Equal(place["id"], First(Answer(callback => Places.Query(callback, Key)), "places")["id"]);
	}

	[Fact]
	public void PushNotificationsSubscribeNotifyQueryAndUnsubscribe()
	{
		Users.Create(Key, "ann@example.com", "pw", "pw", "ann");
		// The user id from the login is what Query and Unsubscribe are later given.
		string user = (string)First(Users.Login(Key, "ann", "pw"), "users")["id"];
		var device = First(Answer(callback => PushNotifications.Subscribe(callback, Key, "news", OS.android, "tok1")), "push_notification");
		Assert.Equal(new object[] { "news", "android", "tok1" }, new[] { device["channel"], device["type"], device["device_token"] });
		Assert.Equal("ios", First(Answer(callback => PushNotifications.SubscribeToken(callback, Key, "news", OS.ios, "tok2")), "push_notification")["type"]);
		Assert.Equal("u1,u2", First(Answer(callback => PushNotifications.Notify(callback, Key, "news", new List<string> { "u1", "u2" }, "hey")), "push_notification")["to_ids"]);
		Assert.Equal("tok1", First(Answer(callback => PushNotifications.NotifyTokens(callback, Key, "news", new List<string> { "tok1" }, "hey")), "push_notification")["to_tokens"]);
		// Only the android device token tok1 is found for this user and channel.
		Assert.Equal("tok1", ((Hashtable)Assert.Single(Records(Answer(callback => PushNotifications.Query(callback, Key, user, "news", null, null)), "push_notification")))["device_token"]);

		Assert.Equal("tok1", First(Answer(callback => PushNotifications.Unsubscribe(callback, Key, "news", "tok1", user)), "push_notification")["device_token"]);
		Assert.Equal("tok2", First(Answer(callback => PushNotifications.UnsubscribeToken(callback, Key, "news", "tok2")), "push_notification")["device_token"]);
		// After both unsubscribes, no record for the user and channel has a device token.
		Assert.DoesNotContain(Records(Answer(callback => PushNotifications.Query(callback, Key, user, "news", null, null)), "push_notification").Cast<Hashtable>(), r => r.ContainsKey("device_token"));
	}

	[Fact]
	public void EmailsCreateSendsTheTemplateThenReportsSuccessOrError()
	{
		MonoBehaviour host = new GameObject("mailer").AddComponent<MonoBehaviour>();
		string outcome = null;
		// The lambdas are Func<object> because an assignment expression yields the string it
		// assigned.
		Func<object> succeeded = () => outcome = "sent", failed = () => outcome = "failed";

		// Emails.Create is a coroutine, so a host component runs it, and it needs a frame to
		// finish.
		host.StartCoroutine(Emails.Create(Key, "welcome", new List<string> { "a@example.com", "b@example.com" }, succeeded, failed, Fields));
		Frames.Play();
		Assert.Equal("sent", outcome);
		var form = Service.Requests.Single().Form;
		// The recipients are joined with commas, and custom fields such as color go into the form
		// as their own fields.
		Assert.Equal(new[] { "welcome", "a@example.com,b@example.com", "red" }, new[] { form["template"], form["recipients"], form["color"] });

		// With the service stopped the request fails, so the failure callback must run instead.
		Service.Stop();
		host.StartCoroutine(Emails.Create(Key, "welcome", new List<string> { "a@example.com" }, succeeded, failed));
		Frames.Play();
		Assert.Equal("failed", outcome);
	}

	[Fact]
	public void FilesQueryAnswersTheStoredFileOfTheWhere()
	{
		Service.Add("files", new Dictionary<string, string> { { "id", "f1" }, { "name", "card" } });
		Service.Add("files", new Dictionary<string, string> { { "id", "f2" }, { "name", "logo" } });

		// The where clause on name picks the second stored file, not the first.
		Assert.Equal("f2", First(Files.Query(Key, new Dictionary<string, string> { { "name", "logo" } }), "files")["id"]);
	}
}
