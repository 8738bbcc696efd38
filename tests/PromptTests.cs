/*
 * Checks when ReviewFSM and ShareFSM send SHOW or NOT SHOW to their FSM, by setting SaveData
 * counters and sending CheckShow, with a fresh SaveData for each test. The review prompt shows at
 * success counts 5, 10 and 15 until Review is set. The share prompt shows at play counts 4, 11, 18
 * and 25, and not at all once Incentive is set.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The review and share prompts.</summary>
public class PromptTests : World {
	static ReviewFSM Review() {
		Make<SaveData>("SaveData");
		return Make<ReviewFSM>("Review", r => { r.fsm = r.gameObject.AddComponent<PlayMakerFSM>(); r.skeleton = r.gameObject.AddComponent<SkeletonAnimation>(); });
	}
	static ShareFSM Share() {
		Make<SaveData>("SaveData");
		return Make<ShareFSM>("Share", s => { s.fsm = s.gameObject.AddComponent<PlayMakerFSM>(); s.skeleton = s.gameObject.AddComponent<SkeletonAnimation>(); });
	}

	[Fact]
	public void ReviewShowsOnTheFifthSuccessAndOpensTheMarket() {
		ReviewFSM review = Review();
		SaveData.Instance.SuccessCount = 5;
		review.gameObject.SendMessage("CheckShow");
		review.gameObject.SendMessage("ExecReview");
		// ExecReview opens a single market URL at once, but its finished event arrives only
		// between 0.95 and 1.05 s later.
		Assert.StartsWith("market://details?id=", Assert.Single(Application.openedURLs));
		Host.RunSeconds(0.95f);
		Assert.Equal(new[] { "SHOW" }, review.fsm.Fsm.ReceivedEvents);
		Host.RunSeconds(0.1f);
		Assert.Equal(new[] { "SHOW", "EXEC REVIEW FINISHED" }, review.fsm.Fsm.ReceivedEvents);
	}

	[Fact]
	public void ReviewEveryFifthSuccessUntilReviewed() {
		ReviewFSM review = Review();
		for (int n = 0; n <= 15; n++) {
			SaveData.Instance.SuccessCount = n;
			review.gameObject.SendMessage("CheckShow");
		}
		SaveData.Instance.Review = true;
		review.gameObject.SendMessage("CheckShow");
		// Sixteen events for success counts 0 to 15, then a NOT SHOW once Review is set, although
		// a count of 15 would otherwise show.
		var expected = Enumerable.Range(0, 16).Select(n => n == 5 || n == 10 || n == 15 ? "SHOW" : "NOT SHOW").Append("NOT SHOW");
		Assert.Equal(expected, review.fsm.Fsm.ReceivedEvents);
	}

	[Fact]
	public void ShareShowsOnTheFourthPlayUnlessIncentive() {
		ShareFSM share = Share();
		SaveData.Instance.PlayCount = 4;
		share.gameObject.SendMessage("CheckShow");
		SaveData.Instance.Incentive = true;
		share.gameObject.SendMessage("CheckShow");
		Assert.Equal(new[] { "SHOW", "NOT SHOW" }, share.fsm.Fsm.ReceivedEvents);
	}

	[Fact]
	public void ShareAtPlays4And11And18ThenEverySeventh() {
		ShareFSM share = Share();
		for (int n = 0; n <= 26; n++) {
			SaveData.Instance.PlayCount = n;
			share.gameObject.SendMessage("CheckShow");
		}
		// Each CheckShow adds one event, so an event's index equals the play count it was sent
		// for.
		var shown = share.fsm.Fsm.ReceivedEvents.Select((e, n) => (e, n)).Where(x => x.e == "SHOW").Select(x => x.n);
		Assert.Equal(new[] { 4, 11, 18, 25 }, shown);
	}
}
