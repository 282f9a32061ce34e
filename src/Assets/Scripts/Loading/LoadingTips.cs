/*
 * Shows a scrollable set of loading tips. A tab-separated list is downloaded, then each entry's
 * image is downloaded and added as a page under the snapping scroll view. The title and message
 * text follow whichever page the view snaps to. loadingDatas keeps only the entries whose image
 * loaded, in page order, so a snapped page index selects its entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace loading
{
    public class LoadingTips : MonoBehaviour
    {
        [SerializeField]
        private ScrollRectSnap scrollRectSnap;
        [SerializeField]
        private Image original;
        [SerializeField]
        private Text title;
        [SerializeField]
        private Text message;

        private List<LoadingData> loadingDatas = new List<LoadingData>();

        private void Start()
        {
            StartCoroutine(LoadAndSetup());
        }

        private void OnEnable()
        {
            // The subscription follows the enable state, so a disabled object receives no snap
            // events.
            scrollRectSnap.OnFinishSnap += OnFinishSnap;
        }

        private void OnDisable()
        {
            scrollRectSnap.OnFinishSnap -= OnFinishSnap;
        }

        private IEnumerator LoadAndSetup()
        {
            #region LoadingDataFile

            string url = URL.GetLoadingDataPath;
            string data = null;
            using (WWW www = new WWW(url))
            {
                yield return www;
                data = www.text;
            }

            // Line endings are normalized to LF before splitting, and empty lines are skipped.
            data = ExtensionString.GetLineEndingToLF(data);

            foreach (string line in data.Split('\n'))
            {
                if (string.IsNullOrEmpty(line))
                {
                    continue;
                }
                loadingDatas.Add( new LoadingData(line) );
            }

            #region for

            for (int i=0; i<loadingDatas.Count; i++ )
            {
                LoadingData ld = loadingDatas[i];
                string imgURL = URL.GetLoadingImagePath(ld.fileName);

                #region using (WWW www = new WWW(imgURL))
                using (WWW www = new WWW(imgURL))
                {
                    yield return www;
                
                    if (www.error != null)
                    {
                        Debug.Log(www.error);
                        // Removing the entry and stepping i back keeps loadingDatas aligned with
                        // the created pages; no page is made for this entry.
                        loadingDatas.RemoveAt(i--);
                        continue;
                    }

                    Image image = ExtensionTransform.InstantiateChild<Image>(scrollRectSnap.content, original.gameObject);

                    Texture2D texture = www.texture;
                    // The sprite covers the whole texture, with a centered pivot and 100 pixels
                    // per unit.
                    Sprite sprite = Sprite.Create(
                                        texture,
                                        new Rect(0f, 0f, texture.width, texture.height), 
                                        new Vector2(0.5f, 0.5f),
                                        100f);
                    image.sprite = sprite;
                }
                #endregion
            
                // If the first image fails, the next entry moves to index 0, so the text shown is
                // that of the first entry whose image loaded.
                if (i==0)
                {
                    title.text = ld.title;
                    message.text = ld.message.GetBRtoLF();
                }
            }

            #endregion
            #endregion
        }

        private void OnFinishSnap(int page)
        {
            // page is used directly as an index into loadingDatas.
            LoadingData ld = loadingDatas[page];
            title.text = ld.title;
            message.text = ld.message.GetBRtoLF();
        }

    }

    public class LoadingData
    {
        public int id;
        public string fileName;
        public string title;
        public string message;

        /// <summary>
        /// Parses one tab-separated line as id, file name, title and message. At least four fields
        /// are needed, and the first must parse as an int.
        /// </summary>
        public LoadingData(string data){
            string[] datas = data.Split('\t');
            this.id = int.Parse(datas[0]);
            this.fileName = datas[1];
            this.title = datas[2];
            this.message = datas[3];
        }
    }

}
