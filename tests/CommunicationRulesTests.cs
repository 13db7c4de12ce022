/*
 * Tests of rules shared by the Communication calls: required arguments, callbacks on failure, the
 * JSON depth range and the helpers that build form bodies, where clauses and times.
 */
using System;
using System.Collections.Generic;
using Communication;
using Xunit;

public class CommunicationRulesTests : CloudTest
{
	/// <summary>
	/// Opens the base class's protected helpers to the tests.
	/// </summary>
	class Helpers : WebObjectBase
	{
		public static string Form(params string[] pairs) { return FormEncode(pairs); }
		public static string Where(Dictionary<string, string> where) { return GenerateJsonQueryString(where); }
		public static string Time(DateTime? time) { return ConvertTime(time); }
		public static void Request(AsyncCallback callback, string url) { MakeRequest(callback, url, "GET"); }
	}

	[Fact]
	public void AMissingRequiredArgumentLogsAnErrorAndSendsNothing()
	{
		// Each of the four calls misses a required argument and must log exactly one line starting
		// with Error and send no request.
		Assert.Equal("", Messages.Create(Key, new List<string> { "u1" }, ""));
		Assert.Equal("", Events.Show(Key, ""));
		Assert.Equal("", CustomObjects.Create(Key, ""));
		PushNotifications.Subscribe(null, Key, "news", OS.ios, "");

		Assert.Equal(4, Log.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Length);
		Assert.All(Log.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries), line => Assert.StartsWith("Error", line));
		Assert.Empty(Service.Requests);
	}

	[Fact]
	public void ACallbackRequestThatCannotBeMadeStillCallsBackWithAnEmptyAnswer()
	{
		// An address that cannot be requested still calls back, with an empty answer.
		Assert.Equal("", Answer(callback => Helpers.Request(callback, "no address")));
	}

	[Fact]
	public void ADepthOutsideOneToEightIsLoggedAndSentAsThree()
	{
		// Depths 9 and 0 are both out of range, so both requests must carry 3.
		Users.Search(Key, "ann", 1, 10, 9);
		Events.Show(Key, "e1", 0);

		Assert.Contains("responseJsonDepth should be within 1..8 range.", Log.ToString());
		Assert.All(Service.Requests, r => Assert.Contains("response_json_depth=3", r.Path));
		Assert.Equal(2, Service.Requests.Length);
	}

	[Fact]
	public void FormEncodeLeavesOutEmptyValuesAndRejectsAnOddCount()
	{
		// Empty and null values are dropped, and the space and comma are percent-encoded.
		Assert.Equal("name=a%20b&tags=x%2Cy", Helpers.Form("name", "a b", "subject", "", "user_id", null, "tags", "x,y"));
		// An odd count leaves a name with no value, which is rejected.
		Assert.Throws<ArgumentException>(() => Helpers.Form("name", "a", "tags"));
	}

	[Fact]
	public void GenerateJsonQueryStringQuotesValuesButKeepsAnArrayRaw()
	{
		// A value starting with a bracket is kept as a raw JSON array, while other values are
		// quoted.
		Assert.Equal("{\"name\":\"park\",\"ids\":[\"a\",\"b\"]}", Helpers.Where(new Dictionary<string, string> { { "name", "park" }, { "ids", "[\"a\",\"b\"]" } }));
		// Quotes and backslashes are escaped, a null value becomes JSON null, and a null
		// dictionary gives an empty string.
		Assert.Equal("{\"name\":\"the \\\"big\\\" \\\\ park\",\"note\":null}", Helpers.Where(new Dictionary<string, string> { { "name", "the \"big\" \\ park" }, { "note", null } }));
		Assert.Equal("", Helpers.Where(null));
	}

	[Fact]
	public void ConvertTimeGivesTheUniversalTimeWithItsOffset()
	{
		// The local time is converted back to universal time, so the result is the same on any
		// machine's time zone.
		Assert.Equal("2026-01-02T03:04:05+0000", Helpers.Time(new DateTimeOffset(2026, 1, 2, 3, 4, 5, TimeSpan.Zero).LocalDateTime));
		Assert.Equal("", Helpers.Time(null));
	}
}
