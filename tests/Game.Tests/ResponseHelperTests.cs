/*
 * Checks how ResponseHelper.CheckResponse handles a server error, a lost connection, a relogin
 * flag and text that is not JSON: it returns false each time and shows a dialog whose text is read
 * from the screen.
 */
using response;
using UnityEngine;
using util;
using Xunit;

// The rules of HttpManager/ResponseHelper that every job rests on.
public class ResponseHelperTests : GameTest
{
	private static Dialog.ModalDialog Dialog { get { return MonoSingleton<DialogManager>.instance.modalDialog; } }

	private static string Post(string url)
	{
		// The sentinel tells a callback that never ran apart from one that was given null; the
		// network test expects null, so the callback does run on failure.
		string answer = "unset";
		MonoSingleton<HttpManager>.instance.Post(url, new send.SendBase(), json => answer = json);
		// One second of frames lets the request finish and the callback run before the answer is
		// returned.
		PlayerLoop.Run(1f);
		return answer;
	}

	[Fact]
	public void ServerErrorMessageIsShown()
	{
		Start("Title");
		string json = Post(ServerUrl + "no/such");
		ResponseBase response;
		Assert.False(ResponseHelper.CheckResponse(json, out response, Dialog));
		Assert.True(response.IsError);
		PlayerLoop.Run(1f);
		Assert.Contains("MessageText: unknown api no/such", Screen());
	}

	[Fact]
	public void NetworkErrorGivesNullAndTheConnectError()
	{
		Start("Title");
		Assert.Null(Post("http://127.0.0.1:1/api/player/login"));
		ResponseBase response;
		Assert.False(ResponseHelper.CheckResponse(null, out response, Dialog, true));
		PlayerLoop.Run(1f);
		Assert.Contains("タップでタイトル画面に戻ります", Screen());
	}

	[Fact]
	public void ReloginAndUnreadableJson()
	{
		Start("Title");
		int closed = 0;
		Dialog.Message("贈物を受け取りました", "", n => closed++);
		PlayerLoop.Run(1f);
		Run("click DialogButton");
		ResponseBase response;
		Assert.False(ResponseHelper.CheckResponse("{\"relogin_flg\":\"1\"}", out response, Dialog));
		PlayerLoop.Run(1f);
		Assert.Contains("日付が変わりました", Screen());
		// タイトルへ戻るだけで, 前のダイアログを閉じた時の処理はもう走らない
		Run("click DialogButton");
		Assert.Equal(1, closed);
		Assert.Equal("Title", Scene());

		Assert.False(ResponseHelper.CheckResponse("<html>", out response, Dialog));
		PlayerLoop.Run(1f);
		Assert.Contains("データ読み込みエラー", Screen());
	}
}
