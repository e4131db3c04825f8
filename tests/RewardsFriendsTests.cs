/*
 * Tests lobby features after login: the event board, achievements, mail, notices and promotion,
 * Facebook invitations and keys, nicknames, and Google Play linking. Each test starts a server
 * with GameRun.Server in a using block and seeds server data with its arguments or with
 * SetServerUser. It builds accounts in new data folders, runs command scripts with GameRun.Play,
 * and splits the output on "== screen" to check each dump in order. Environment variables choose
 * the social user and friends for a run. PlayAs sets the user variables and clears them around one
 * run, but the tests that set other variables leave them set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Rewards and friends from the lobby: the event board, achievements, mail, notices and promotion, friends and
	/// invitations, batteries between friends, profiles and nicknames, linked accounts.
	/// </summary>
	public class RewardsFriendsTests
	{
		// Alice's Facebook friends: Bob plays (account 10001, Alice's is 10002), Carol and Dan don't.
		private static readonly string[] FACEBOOK = { "STANDIN_FACEBOOK_FRIENDS=fb200:Bob", "STANDIN_FACEBOOK_INVITABLE=fb300:Carol,fb400:Dan" };

		/// <summary>
		/// Plays as a sign-in user of Google Play and Facebook (the local test user of the stand-ins).
		/// </summary>
		private static string PlayAs(string _user, string _data, params string[] _commands)
		{
			// "fb100" gets the name Alice; any other user gets Bob, which is the sender name
			// checked on the mail screen.
			Environment.SetEnvironmentVariable("STANDIN_SOCIAL_USER", _user);
			Environment.SetEnvironmentVariable("STANDIN_SOCIAL_NAME", _user == "fb100" ? "Alice" : "Bob");
			// The finally block clears both variables even when Play throws, so a later plain
			// GameRun.Play does not run as this user.
			try { return GameRun.Play(_data, _commands); }
			finally
			{
				Environment.SetEnvironmentVariable("STANDIN_SOCIAL_USER", null);
				Environment.SetEnvironmentVariable("STANDIN_SOCIAL_NAME", null);
			}
		}

		/// <summary>
		/// Bob's and then Alice's new accounts, each signed in with Facebook on the login panel; returns Alice's data folder
		/// (and Bob's).
		/// </summary>
		private static string TwoFacebookFriends() { return TwoFacebookFriends(out string _); }

		/// <summary>
		/// Bob's folder is played first, so he is the first account created, which is the order the
		/// account numbers above follow. That is why callers seed the stage of 10002, the fb100
		/// account.
		/// </summary>
		private static string TwoFacebookFriends(out string _bob)
		{
			// Each account gets its own data folder, so the two clients keep separate local data
			// while sharing one server.
			string[] facebookStart = LoginTests.TO_LOGIN.Concat(new[] { "tap BtnFacebook", "wait 2", "tap BtnStart", "wait 6" }).ToArray();
			_bob = GameRun.NewDataFolder();
			PlayAs("fb200", _bob, facebookStart);
			string alice = GameRun.NewDataFolder();
			PlayAs("fb100", alice, facebookStart);
			return alice;
		}

		[Fact]
		public void TheEventButtonShowsTheEarnedStamps_AndIsHiddenWithoutAnEvent()
		{
			// Seeds account 10001 with stage 20; with the same seed, the profile test below reads
			// 20 in LblClearStage.
			using (GameRun.Server("GAME_SERVER_ACCOUNT_STAGE=10001=20"))
			{
				string data = LoginTests.NewAccount();
				string output = GameRun.Play(data, LobbyTests.ENTER.Concat(new[] { "tap BtnEvent", "wait 3", "screen" }).ToArray());
				string board = output.Split("== screen")[1];
				Assert.Contains("PanelEvents(Clone)", board);
				Assert.Contains("lblStep: label \"Step 1\"", board);
				// Split gives one more piece than there are matches, so Length - 1 counts the
				// stamp sprites: one match gives 2 pieces, which counts as 1.
				Assert.Equal(1, board.Split("Stamp: sprite Stamp").Length - 1);

				// every stamp taken and today's visit done: the server has no event, the button hides
				GameRun.SetServerUser(10001, "attendStep", 7);
				// Whole UTC days since the Unix epoch, by integer division: 1,700,000,000 s /
				// 86400 gives 19675.
				GameRun.SetServerUser(10001, "visitDay", DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400);
				// This run starts at the title without LobbyTests.ENTER, so it taps start and
				// closes the popups itself; "btnClose" and "BtnClose" are different node names.
				string after = GameRun.Play(data, "wait 6", "tap BtnStart", "wait 15", "tap BtnClose", "wait 2", "tap BtnClose", "wait 2", "tap btnClose", "wait 2", "screen");
				// The colon matches a node line in the dump, so the assert checks that the dump
				// has no line for the button.
				Assert.DoesNotContain("BtnEvent:", after.Split("== screen")[1]);
			}
		}

		[Fact]
		public void AClearedAchievementIsClaimed_AndItsNewBadgeClears()
		{
			using (GameRun.Server("GAME_SERVER_ACCOUNT_STAGE=10001=20"))
			{
				string data = LoginTests.NewAccount();
				// 100 coins picked up: quest 2 (reward 5 cubes) is cleared
				GameRun.SetServerUser(10001, "questScore", new Dictionary<int, int> { { 2, 100 } });
				// The dumps are: the lobby before, the achievement list, the reward popup, and the
				// lobby after it closes.
				string output = GameRun.Play(data, LobbyTests.ENTER.Concat(new[] { "screen", "tap BtnAchievement", "wait 3", "screen",
					"tap BtnReward", "wait 3", "screen", "tap BtnOk", "wait 2", "tap BtnClose", "wait 2", "screen" }).ToArray());
				string[] screens = output.Split("== screen");
				Assert.Contains("Show_New: sprite New", screens[1]);
				Assert.Contains("LblGoal: label \"@QUEST_NAME_2\"", screens[2]);
				Assert.Contains("BtnReward: sprite BtnReward [button]", screens[2]);
				Assert.Contains("PanelAchievementReward(Clone)", screens[3]);
				Assert.Contains("lblItemAmount: label \"+5\"", screens[3]);
				// A new account shows 30 cubes in the same label in the shop tests, so 35 is that
				// plus the +5 reward.
				Assert.Contains("Lbl: label \"35\"", screens[4]);
				// one badge fewer: the shop's stays for its free boxes
				Assert.Equal(screens[1].Split("Show_New").Length - 1, screens[4].Split("Show_New").Length);
			}
		}

		[Fact]
		public void TheWelcomeMailIsClaimed_ThenTheMailboxIsEmpty()
		{
			using (GameRun.Server("GAME_SERVER_ACCOUNT_STAGE=10001=20"))
			{
				string data = LoginTests.NewAccount();
				// Claims the mail, closes the popups, and reopens the mailbox for the third dump.
				string output = GameRun.Play(data, LobbyTests.ENTER.Concat(new[] { "tap BtnMail", "wait 3", "screen", "tap BtnConfirm", "wait 3", "screen",
					"tap BtnOk", "wait 2", "tap BtnClose", "wait 2", "tap BtnMail", "wait 3", "screen" }).ToArray());
				string[] screens = output.Split("== screen");
				Assert.Contains("LblMsg: label \"Welcome!\"", screens[1]);
				Assert.DoesNotContain("EmptyMsgNotice", screens[1]);
				Assert.Contains("PanelMsgReward(Clone)", screens[2]);
				Assert.Contains("lblItemAmount: label \"+10\"", screens[2]);
				Assert.Contains("EmptyMsgNotice: label", screens[3]);
				// After claiming, no mail line is left and only the empty notice remains.
				Assert.DoesNotContain("LblMsg:", screens[3]);
			}
		}

		[Fact]
		public void ANoticeBlockedIsNotShownAgain_ThePromotionOpensTheMarketAndIsRewardedOnceInstalled()
		{
			// The server starts with an empty installed-apps list, so the first promotion click
			// cannot be rewarded.
			using (GameRun.Server("GAME_SERVER_ACCOUNT_STAGE=10001=10", "STANDIN_INSTALLED_APPS="))
			{
				string data = LoginTests.NewAccount();
				// The dumps come in order: the promotion, the notice after Download and Close, and
				// the web view after BtnCheck and two closes.
				string first = GameRun.Play(data, "wait 6", "tap BtnStart", "wait 15", "tap BtnOk", "wait 1", "tap BtnClose", "wait 3", "screen",
					"tap BtnDownload", "wait 3", "tap BtnClose", "wait 2", "screen", "tap BtnCheck", "tap BtnClose", "wait 2", "tap BtnClose", "wait 2", "screen");
				string[] screens = first.Split("== screen");
				Assert.Contains("PanelPromotion(Clone)", screens[1]);
				Assert.Contains("PanelNotice(Clone)", screens[2]);
				Assert.Contains("PanelWebView(Clone)", screens[3]);
				// host.log in the data folder records the market URL the game asked to open.
				Assert.Contains("Application.OpenURL: market://details?id=com.example.puzzle", File.ReadAllText(Path.Combine(data, "host.log")));

				// clicked but not installed: no reward, the promotion again
				string clicked = GameRun.Play(data, "wait 6", "tap BtnStart", "wait 15", "screen");
				Assert.Contains("PanelPromotion(Clone)", clicked);
				Assert.DoesNotContain("PanelPromoReward(Clone)", clicked);

				// installed, the same day: the promotion reward, one notice, the web notice
				Environment.SetEnvironmentVariable("STANDIN_INSTALLED_APPS", "com.example.puzzle");
				// This is the same data folder, now with the promoted package listed as installed.
				string second = GameRun.Play(data, "wait 6", "tap BtnStart", "wait 15", "screen", "tap BtnOk", "wait 2", "screen", "tap BtnClose", "wait 2", "screen");
				screens = second.Split("== screen");
				Assert.Contains("PanelPromoReward(Clone)", screens[1]);
				Assert.Contains("PanelNotice(Clone)", screens[2]);
				Assert.Contains("PanelWebView(Clone)", screens[3]);
				// After its one notice is closed, the web view shows with no notice panel on top.
				Assert.DoesNotContain("PanelNotice(Clone)", screens[3]);
			}
		}

		[Fact]
		public void AFacebookFriendIsInvitedFromTheFriendList()
		{
			// The FACEBOOK entries define the friend lists; the stage seed applies to 10002, the
			// fb100 account.
			using (GameRun.Server(FACEBOOK.Concat(new[] { "GAME_SERVER_ACCOUNT_STAGE=10002=20" }).ToArray()))
			{
				string alice = TwoFacebookFriends();
				// The first dump is the friend tab. The Invite inside Sub0 marks a row, and the
				// Invite inside InvitationList opens the confirmation shown in the second dump.
				string output = PlayAs("fb100", alice, LobbyTests.ENTER.Concat(new[] { "tap Friends", "wait 4", "screen", "tap TabInvitation", "wait 2",
					"tap Sub0/BtnInvite", "wait 1", "tap InvitationList/BtnInvite", "wait 3", "screen", "tap BtnOk", "wait 2", "screen" }).ToArray());
				string[] screens = output.Split("== screen");
				Assert.Contains("LblName: label \"Bob\"", screens[1]);
				Assert.Contains("PanelInvitationConfirm(Clone)", screens[2]);
				Assert.Contains("LblName: label \"Carol\"", screens[3]);
				Assert.Contains("Invited: sprite Invited", screens[3]);
				// The request logged for fb300 shows that the app request went to the invited
				// friend.
				Assert.Contains("[Facebook] AppRequest @RS_0009 to fb300", File.ReadAllText(Path.Combine(alice, "host.log")));

				// still invited at the next start
				string next = PlayAs("fb100", alice, LobbyTests.ENTER.Concat(new[] { "tap Friends", "wait 4", "tap TabInvitation", "wait 2", "screen" }).ToArray());
				Assert.Contains("Invited: sprite Invited", next.Split("== screen")[1]);
			}
		}

		[Fact]
		public void ABatteryIsSentToAFriend_WhoGetsItByMail()
		{
			using (GameRun.Server(FACEBOOK.Concat(new[] { "GAME_SERVER_ACCOUNT_STAGE=10002=20" }).ToArray()))
			{
				string alice = TwoFacebookFriends(out string bob);
				string output = PlayAs("fb100", alice, LobbyTests.ENTER.Concat(new[] { "tap Friends", "wait 4", "tap BtnKey", "wait 1", "tap BtnSend", "wait 1", "screen" }).ToArray());
				string screen = output.Split("== screen")[1];
				Assert.Contains("LblMessage: label \"Sent a key to Bob\"", screen);
				// Bob can take no other key for an hour
				Assert.Contains("Blocked: sprite BtnSendKeyOff", screen);
				// After sending, the dump has the blocked sprite and no line for the key button.
				Assert.DoesNotContain("BtnKey:", screen);

				// Bob's own client is run as fb200 to read the mail sent by fb100.
				string mail = PlayAs("fb200", bob, LobbyTests.ENTER.Concat(new[] { "tap BtnMail", "wait 3", "screen" }).ToArray());
				Assert.Contains("LblSender: label \"Alice\"", mail.Split("== screen")[1]);
			}
		}

		[Fact]
		public void FriendsAreAskedForBatteriesFromTheBatteryPopup()
		{
			using (GameRun.Server(FACEBOOK.Concat(new[] { "GAME_SERVER_ACCOUNT_STAGE=10002=20" }).ToArray()))
			{
				string alice = TwoFacebookFriends();
				// The path goes BtnStage, then Btn, then BtnAsk; the first dump is the ask popup,
				// and after a row toggle and Ask, the second dump is the confirmation.
				string output = PlayAs("fb100", alice, LobbyTests.ENTER.Concat(new[] { "tap BtnStage", "wait 2", "tap Btn", "wait 2", "tap BtnAsk", "wait 4", "screen",
					"tap Sub0/ToggleAsk", "tap KeyAskList/BtnAsk", "wait 3", "screen" }).ToArray());
				string[] screens = output.Split("== screen");
				Assert.Contains("PanelKeyAsk(Clone)", screens[1]);
				Assert.Contains("LblName: label \"Bob\"", screens[1]);
				Assert.Contains("PanelKeyRequestConfirm(Clone)", screens[2]);
				// No mini loading panel remains in the second dump, so the request had finished
				// within the 3 s wait.
				Assert.DoesNotContain("Panel00_CommonLoadingMini", screens[2]);

				// with no friend who plays, the popup offers the invitations instead
				Environment.SetEnvironmentVariable("STANDIN_FACEBOOK_FRIENDS", string.Empty);
				// The run starts at the title, so it closes the popups by hand before opening the
				// ask popup again.
				string alone = PlayAs("fb100", alice, "wait 6", "tap BtnStart", "wait 15", "tap BtnClose", "wait 2", "tap BtnClose", "wait 2", "tap btnClose", "wait 2",
					"tap BtnStage", "wait 2", "tap Btn", "wait 2", "tap BtnAsk", "wait 4", "screen", "tap EmptyFriends/Root/BtnInvite", "wait 4", "screen");
				screens = alone.Split("== screen");
				Assert.Contains("LblEmpty: label", screens[1]);
				Assert.DoesNotContain("LblName: label \"Bob\"", screens[1]);
				Assert.Contains("PanelFriendList(Clone)", screens[2]);
				// The empty-list button opens the friend list on its invitation tab instead of the
				// ask popup.
				Assert.Contains("TabInvitationOn: sprite TabInvitationOn", screens[2]);
				Assert.DoesNotContain("PanelKeyAsk(Clone)", screens[2]);
			}
		}

		[Fact]
		public void TheNicknameIsChangedFromTheOwnProfile()
		{
			using (GameRun.Server("GAME_SERVER_ACCOUNT_STAGE=10001=20"))
			{
				string data = LoginTests.NewAccount();
				// The name is typed with extra spaces around and between its words, and the label
				// after submitting is checked for single spacing.
				string output = GameRun.Play(data, LobbyTests.ENTER.Concat(new[] { "tap BtnHome", "wait 3", "screen", "tap BtnNickname", "wait 2",
					"type InputNick  Cubic   Racer ", "tap BtnSubmit", "wait 3", "screen" }).ToArray());
				string[] screens = output.Split("== screen");
				Assert.Contains("PanelFriendInfo(Clone)", screens[1]);
				Assert.Contains("LblClearStage: label \"20\"", screens[1]);
				// The first dump is the own profile, with 20 from the stage seed.
				Assert.Contains("LblStarNum: label \"60 / 90\"", screens[1]);
				Assert.DoesNotContain("PanelNickname(Clone)", screens[2]);
				Assert.Contains("LblName: label \"Cubic Racer\"", screens[2]);
			}
		}

		[Fact]
		public void ANicknameTooShortIsRefusedBeforeTheCall_ARefusedWordShowsItsError()
		{
			using (GameRun.Server("GAME_SERVER_ACCOUNT_STAGE=10001=20"))
			{
				string data = LoginTests.NewAccount();
				// There are three attempts in one panel: a five-letter name, a name the server
				// refuses, then a six-letter name that goes through.
				string output = GameRun.Play(data, LobbyTests.ENTER.Concat(new[] { "tap BtnHome", "wait 3", "tap BtnNickname", "wait 2",
					"type InputNick Racer", "tap BtnSubmit", "wait 3", "screen", "type InputNick The GM Racer", "tap BtnSubmit", "wait 3", "screen",
					"type InputNick Racers", "tap BtnSubmit", "wait 3", "screen" }).ToArray());
				string[] screens = output.Split("== screen");
				Assert.Contains("Lbl: label \"@UI_NICK_ERROR_LENGTH\"", screens[1]);
				// The first dump has only the length error and no server word error.
				Assert.DoesNotContain("@UI_NICK_ERROR_BADWORD", screens[1]);
				Assert.Contains("Lbl: label \"@UI_NICK_ERROR_BADWORD\"", screens[2]);
				// The panel stays open after a refused word, so the next name can be typed into
				// it.
				Assert.Contains("PanelNickname(Clone)", screens[2]);
				// six letters are the shortest name taken
				Assert.DoesNotContain("PanelNickname(Clone)", screens[3]);
				Assert.Contains("LblName: label \"Racers\"", screens[3]);
			}
		}

		[Fact]
		public void NothingSelectedSendsNoInviteAndNoKey_SelectAllTakesTheFriendsNotInvited()
		{
			using (GameRun.Server(FACEBOOK.Concat(new[] { "GAME_SERVER_ACCOUNT_STAGE=10002=20" }).ToArray()))
			{
				string alice = TwoFacebookFriends();
				// BtnSend is tapped with nothing selected. Then the invitation tab is opened,
				// Select All is tapped, and the Invite inside Sub1 is tapped.
				string output = PlayAs("fb100", alice, LobbyTests.ENTER.Concat(new[] { "tap Friends", "wait 4", "tap BtnSend", "wait 2", "screen",
					"tap TabInvitation", "wait 2", "screen", "tap BtnSelectAll", "wait 1", "tap Sub1/BtnInvite", "wait 1", "screen" }).ToArray());
				string[] screens = output.Split("== screen");
				// No social message panel appears, so pressing Send with no selection produced
				// nothing.
				Assert.DoesNotContain("Panel00_PopSlideSocialMsg", screens[1]);
				Assert.Contains("BtnKey: sprite BtnSendKey toggle off [button]", screens[1]);
				// no invite selected: only the disabled button
				Assert.Contains("BtnInviteOff: sprite BtnInviteOff", screens[2]);
				Assert.DoesNotContain("BtnInvite: sprite BtnInvite [button]", screens[2]);
				// all selected, then one taken out
				Assert.Contains("BtnInvite: sprite BtnInvite [button]", screens[3]);
				Assert.Contains("BtnSelectAll: sprite BtnSelectAll toggle off [button]", screens[3]);
			}
		}

		[Fact]
		public void GooglePlayUnlinkedAndLinkedFromTheSettings_ThenItsAchievementsOpen()
		{
			using (GameRun.Server("GAME_SERVER_ACCOUNT_STAGE=10001=20"))
			{
				string data = LoginTests.NewAccount();
				// The first dump is the logout confirmation, and the second is the screen after
				// confirming.
				string unlink = GameRun.Play(data, LobbyTests.ENTER.Concat(new[] { "tap Setting", "wait 2", "tap TabAccount", "wait 1", "tap Logout_Gpg", "wait 4", "screen",
					"tap btnConfirm", "wait 8", "screen" }).ToArray());
				string[] screens = unlink.Split("== screen");
				Assert.Contains("logout: label", screens[1]);
				// After unlinking, the Google Play widget button is back in the lobby.
				Assert.Contains("BtnGooglePlay: sprite BtnGooglePlay [button]", screens[2]);
				Assert.Contains("signed out", File.ReadAllText(Path.Combine(data, "host.log")));

				// signed out, the lobby widget signs in first; from the settings the link goes through to the title
				string link = GameRun.Play(data, "wait 6", "tap BtnStart", "wait 15", "tap BtnClose", "wait 2", "tap BtnClose", "wait 2", "tap btnClose", "wait 2",
					"tap Setting", "wait 2", "tap TabAccount", "wait 1", "tap Login_Gpg", "wait 4", "screen", "tap btnConfirm", "wait 8", "tap BtnStart", "wait 15",
					"tap BtnClose", "wait 2", "tap BtnClose", "wait 2", "tap btnClose", "wait 2", "tap BtnGooglePlay", "wait 1", "tap _WidGooglePlay/Menu/BtnAchievement", "wait 2", "tap _WidGooglePlay/Menu/BtnLeaderboard", "wait 2");
				Assert.Contains("loginGpgTitle: label", link.Split("== screen")[1]);
				// Two lobby entries give three pieces: the first entry and the one after relinking
				// through the title.
				Assert.Equal(2, link.Split("-- scene UI_004_Lobby").Length - 1);
				string log = File.ReadAllText(Path.Combine(data, "host.log"));
				Assert.Contains("achievements UI", log);
				Assert.Contains("leaderboard UI", log);
			}
		}
	}
}
