// Stand-in for the app platform's Java side (the sign-in service's SDK behind the Unity activity), not
// rebuilt: a plain stand-in plugged into the engine stand-in's AndroidJavaClass/AndroidJavaObject.
// UnityPlayer.currentActivity is the activity; the game calls the SDK through its
// CallJavaMethod("name#param"). The engine stand-in logs every call. Two calls answer as the Java side
// does, with a message to MainController (UnitySendMessage: run on the main thread after the frame's
// Update): platformLogin signs in the account from the player's settings (--account, on the channel
// --agent, 1 unless given) and sends Android_LoginPlatformCallback "account#suid#ext#agentID";
// ExitDialog, confirmed, sends ExitCallback.
// Nothing else answers.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

static class PlatformJavaSide {
	const string Activity = "com.unity3d.player.UnityPlayerActivity";

	static string account;
	static int agentId;
	static readonly Queue<KeyValuePair<string, string>> messages = new Queue<KeyValuePair<string, string>>();

	public static void Install(string signedIn, int agent) {
		account = signedIn;
		agentId = agent;
		AndroidJavaObject.Handler = Answer;
		Engine.Updated += Deliver;
	}

	static object Answer(string cls, string member, object[] args) {
		if (member == "currentActivity")
			return new AndroidJavaObject(Activity);
		if (cls != Activity || member != "CallJavaMethod" || args.Length != 1)
			return null;
		string call = (string)args[0];
		string fun = call.Split('#')[0];
		if (fun == "platformLogin") {
			// The service's user id for the account is its name; no extra data.
			if (account == null)
				Debug.Log("PlatformJavaSide: nobody signs in (start the player with --account NAME)");
			else
				messages.Enqueue(new KeyValuePair<string, string>("Android_LoginPlatformCallback", account + "#" + account + "##" + agentId));
		} else if (fun == "ExitDialog") {
			messages.Enqueue(new KeyValuePair<string, string>("ExitCallback", string.Empty));
		}
		return null;
	}

	static void Deliver() {
		while (messages.Count > 0) {
			KeyValuePair<string, string> m = messages.Dequeue();
			GameObject target = Engine.Lookup("MainController");
			if (target == null)
				Debug.LogError("UnitySendMessage: no MainController for " + m.Key);
			else
				target.SendMessage(m.Key, m.Value);
		}
	}
}
