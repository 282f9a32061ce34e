/*
 * Shows an embedded web view whose page reports back through string messages. Open refuses to
 * start without network access and otherwise sets up the callback, margins and URL. A "close"
 * message hides the view after half a second. Messages starting with "link" or "mail" take the
 * text inside the first pair of parentheses and open it in the browser or as a pre-filled mailto
 * link.
 */
namespace Dialog
{
    using UnityEngine;
    using UnityEngine.UI;
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using global::util;

    public class WebViewDialog : MonoBehaviour
    {
        //-----------------------------------------
        //  Inspector
        //-----------------------------------------
        [Header("Inspector")]
        [SerializeField]
        private WebViewObject webViewObject;

        //-----------------------------------------
        //  Private field
        //-----------------------------------------
        private static Dictionary<string, int> mailPreDict;

        private static Dictionary<string, int> mailPosDict;

        void Start()
        {
        }

        public void Open(string url)
        {
            Debug.Log(url);
            // With no network access at all, a connection error dialog is shown and the web view
            // is not opened.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage(ErrorType.ConnectError);
                return;
            }
            gameObject.SetActive(true);
            webViewObject.Init((string msg) =>
            {
                Debug.Log(msg);
                if (string.Compare(msg, "close") == 0)
                {
                    // 色調節などありを想定して遅延
                    Invoke("Close", 0.5f);
                    return;
                }
                // Messages are dispatched by their first four characters; any other prefix is
                // ignored.
                string top4String = msg.Substring(0, 4);
                switch (top4String)
                {
                    case "link":
                        OpenWeb(GetEnclosedString(msg));
                        break;
                    case "mail":
                        OpenMail(GetEnclosedString(msg));
                        break;
                }
            },
            true
            );

            int width = Screen.width;
            int height = Screen.height;
            Rect rect = GetComponent<RectTransform>().rect;

            // The dialog is scaled to the screen height, and the width left over is split into
            // side margins. For example, a 1536x2048 screen with a 640x1136 rect gives (1536 -
            // 640*2048/1136) / 2, about 191.
            int marginX = (int)((width - rect.size.x * height / rect.size.y) / 2);
            // Screens narrower than the scaled rect would give negative margins, so these are
            // clamped to 0.
            if (marginX < 0)
            {
                marginX = 0;
            }
            webViewObject.SetMargins(marginX, 0, marginX, 0);

            webViewObject.LoadURL(url);
            webViewObject.SetVisibility(true);
        }

        /// <summary>
        /// Hiding the native view is needed in addition to deactivating the object.
        /// </summary>
        public void Close()
        {
            webViewObject.SetVisibility(false);
            this.gameObject.SetActive(false);
        }

        private void OpenWeb(string address)
        {
            Application.OpenURL(address);
        }

        /// <summary>
        /// Builds an inquiry mail: four blank lines for the user's text, then a fixed block with
        /// player data and device details.
        /// </summary>
        private void OpenMail(string address)
        {
            string subject = def.GameSystem.ApplicationName + "のお問い合わせ";
            string body = "";
            for (int i = 0; i < 4; i++)
            {
                body += Environment.NewLine;
            }

            body += "----- 以下の内容は変更しないでください -----" + Environment.NewLine;
            DataRow info = PlayerDatabase.GetPlayerInfoData();
            // A player row without "name" is treated as having no game data, and only a fixed line
            // is written.
            if (info.ContainsKey("name"))
            {
                body += "名前 : ";
                body += info["name"].ToString();
                body += Environment.NewLine;

                body += "組織 : ";
                body += info["clan_name"].ToString();
                body += Environment.NewLine;

                body += "ソウルID : ";
                body += info["soul_id"].ToString();
                body += Environment.NewLine;

                // birthday is split on '-', and its second and third parts are parsed as integers,
                // so a month stored as 03 is written as 3.
                string date = info["birthday"].ToString();
                string[] splits = date.Split('-');

                body += "記念日 : ";
                body += int.Parse(splits[1]) + "月" + int.Parse(splits[2]) + "日" + Environment.NewLine;
            }
            else
            {
                body += "ゲームデータなし" + Environment.NewLine;
            }

            body += "Version : " + Device.ApplicationVersion + Environment.NewLine;
            body += "Device : " + SystemInfo.deviceModel + Environment.NewLine;
            body += "OS : " + SystemInfo.operatingSystem + Environment.NewLine;
            // Subject and body are percent-encoded so line breaks and Japanese text survive inside
            // the mailto URL.
            Application.OpenURL("mailto:" + address + "?subject=" + Uri.EscapeDataString(subject) + "&body=" + Uri.EscapeDataString(body));
        }

        /// <summary>
        /// Returns the shortest text inside the first pair of parentheses. For example, "link(abc)"
        /// gives "abc"; when there are no parentheses it returns an empty string.
        /// </summary>
        private static string GetEnclosedString(string str)
        {
            Regex reg = new Regex(@"\((?<value>.*?)\)", RegexOptions.IgnoreCase); // 括弧内の文字列を取得
            Match m = reg.Match(str);
            return m.Groups["value"].Value;
        }
    }
}
