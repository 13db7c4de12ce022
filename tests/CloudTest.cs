using System;
using System.Collections;
using System.IO;
using System.Threading;
using Cloud;
using Common.Log;
using Communication;
using Xunit;

/// <summary>
/// Starts the cloud stand-in on a new folder and logs the Communication classes to Log.
/// </summary>
public abstract class CloudTest : SceneTest
{
	protected const string Key = "app-key";
	protected readonly string Folder = Directory.CreateTempSubdirectory().FullName;
	protected readonly StringWriter Log = new StringWriter();
	protected readonly CloudService Service;

	protected CloudTest()
	{
		Service = CloudService.Start(Folder);
		WebObjectBase.Logger = new Logger(Log);
	}

	public override void Dispose()
	{
		Service.Stop();
		base.Dispose();
	}

	protected static ArrayList Records(string json, string word)
	{
		return (ArrayList)((Hashtable)((Hashtable)NGUIJsonRuntime.jsonDecode(json))["response"])[word];
	}

	protected static Hashtable First(string json, string word)
	{
		return (Hashtable)Records(json, word)[0];
	}

	/// <summary>
	/// Makes a callback call and gives what its callback read through ExtractAnswer.
	/// </summary>
	protected static string Answer(Action<AsyncCallback> call)
	{
		string answer = null;
		ManualResetEventSlim done = new ManualResetEventSlim();
		call(result => { answer = WebObjectBase.ExtractAnswer(result); done.Set(); });
		Assert.True(done.Wait(10000));
		return answer;
	}
}
