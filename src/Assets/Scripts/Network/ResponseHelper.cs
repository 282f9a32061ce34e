/*
 * Checks a decrypted server reply in stages and reports whether the caller may use it.
 */
using System;
using UnityEngine;
using response;

namespace util
{
	/// <summary>
	/// レスポンスの読み込みとエラー表示
	/// </summary>
	public static class ResponseHelper
	{
		/// <summary>
		/// Returns false for an empty string, unreadable JSON, a relogin request or a server error,
		/// and shows the matching message on dialog when one is given. The relogin prompt always
		/// uses the shared modal dialog instead. true is returned only after every check has
		/// passed.
		/// </summary>
		public static bool CheckResponse<T>(string json, out T response, Dialog.ModalDialog dialog = null, bool toTitle = false, bool isSerialization = true, Action<int> closeCallback = null, bool updateOfflineCode = true) where T : ResponseBase
		{
			response = null;
			if (string.IsNullOrEmpty(json))
			{
				if (dialog != null)
				{
					dialog.ErrorMessage(Dialog.ErrorType.ConnectError, toTitle, closeCallback);
				}
				return false;
			}

			try
			{
				response = JsonUtility.FromJson<T>(json);
			}
			catch (Exception e)
			{
				Debug.LogError(e.Message + "\n" + json);
			}
			if (response == null)
			{
				if (dialog != null)
				{
					dialog.ErrorMessage(Dialog.ErrorType.ReadError, toTitle, closeCallback);
				}
				return false;
			}

			if (response.IsRelogin)
			{
				MonoSingleton<DialogManager>.instance.modalDialog.ReLogin();
				return false;
			}

			if (response.IsError)
			{
				if (dialog != null)
				{
					dialog.ErrorMessage(response.message.message, "エラー", toTitle, closeCallback);
				}
				return false;
			}

			// どの応答にもプレイヤー情報が付くので端末側に反映する
			if (response.trn_player != null && !string.IsNullOrEmpty(response.trn_player.name))
			{
				response.trn_player.UpdateDatabase();
				MonoSingleton<MenuManager>.instance.UpdateUserData(response.trn_player);
			}
			return true;
		}
	}
}
