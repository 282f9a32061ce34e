/*
 * Runs the title scene and checks the version text, the login URL and session cookies taken from
 * the server, the terms panel flow into the tutorial slides, the side panels and the contact page,
 * and the retry that follows a failed access-URL or slide download.
 */
using System;
using UnityEngine;
using Xunit;

// Issue 2: the title screen against the server stand-in.
public class TitleTests : GameTest
{
	/// <summary>
	/// The modal dialog shown for communication errors.
	/// </summary>
	private static Dialog.ModalDialog Dialog { get { return util.MonoSingleton<DialogManager>.instance.modalDialog; } }

	[Fact]
	public void BootShowsVersionAndTakesAccessUrls()
	{
		Start("Title");

		Assert.Contains("Title/versionText: Ver." + Application.version, Screen());
		Assert.StartsWith(ServerUrl, URL.PLAYER_LOGIN);
		Assert.Contains("PHPSESSID=", Device.NetHeader["Cookie"]);
		Assert.Contains("ValidateUniqId=", Device.NetHeader["Cookie"]);
	}

	[Fact]
	public void NewPlayerAcceptsTermsAndGoesToTheSlides()
	{
		Start("Title");
		Run("call TitleScene.OnClick_StartButton");
		TitleCheckTermsPanel terms = UnityEngine.Object.FindObjectOfType<TitleCheckTermsPanel>();
		// A local scale of one on the frame means the panel is fully open.
		Assert.Equal(Vector3.one, terms.transform.Find("frame").localScale);

		Run("call TitleCheckTermsPanel.OnClick_No");
		Assert.False(terms.gameObject.activeSelf);

		Run("call TitleScene.OnClick_StartButton");
		Assert.True(terms.gameObject.activeSelf);
		Run("call TitleScene.OnClick_TermsYes");
		// Accepting the terms loads only the tutorial slide scene.
		Assert.Equal(new[] { "TutorialSlide" }, PlayerLoop.LoadedScenes);
	}

	[Fact]
	public void SlidesThatCannotBeDownloadedAreRetriedOnTap()
	{
		Start("Title");
		// Port 1 on the loopback address is unreachable, so the slide download fails while the web
		// and game URLs still work.
		response.AccessUrl url = new response.AccessUrl { web = ServerUrl, game = ServerUrl, resource = "http://127.0.0.1:1/res/" };
		URL.SetUrl(url);
		Run("call TitleScene.OnClick_TermsYes");
		Assert.Contains("TitleText: 通信エラー", Screen());

		url.resource = ServerUrl.Replace("/api/", "/res/");
		URL.SetUrl(url);
		Run("click DialogButton");
		// After the resource URL is pointed back at the server, tapping the error dialog retries
		// the download and the slide image appears.
		Assert.True(UnityEngine.Object.FindObjectOfType<TutorialSlideScene>().image.gameObject.activeSelf);
	}

	[Fact]
	public void ContactAndPanelsOpen()
	{
		Start("Title");
		Run("call TitleScene.OnClick_ContactButton");
		Assert.Equal(URL.SUPPORT, WebViewObject.LastUrl);

		GameObject system = UnityEngine.Object.FindObjectOfType<TitlePlayerSystemPanel>().gameObject;
		Run("call TitlePlayerSystemPanel.Close");
		Assert.False(system.activeSelf);
		Run("call TitleScene.OnClick_PlayerSystemButton");
		Assert.True(system.activeSelf);

		GameObject changeOver = UnityEngine.Object.FindObjectOfType<TitleChangeOverPanel>().gameObject;
		Run("call TitleChangeOverPanel.Close");
		Assert.False(changeOver.activeSelf);
		Run("call TitleScene.OnClick_ChangeOverButton");
		Assert.True(changeOver.activeSelf);
	}

	[Fact]
	public void AccessUrlErrorShowsDialogAndClosingItRetries()
	{
		// An unreachable address makes the first access-URL request fail while the title is
		// loading.
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:1/api/");
		Start("Title");
		Assert.True(Dialog.gameObject.activeSelf);
		Assert.Contains("TitleText: 通信エラー", Screen());

		// Restores the normal server address before the retry; since the variable is process-wide,
		// later tests also see the normal value.
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", ServerUrl);
		Run("click DialogButton");
		Assert.False(Dialog.gameObject.activeSelf);
		Assert.StartsWith(ServerUrl, URL.PLAYER_LOGIN);
	}
}
