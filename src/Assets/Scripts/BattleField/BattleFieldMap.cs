/*
 * Shows the map image only for the Shinjuku series and fades its alpha from 0 to 1 over 0.26 s
 * after a 0.2 s delay, with iTween calling OnUpdateMap each step; any other series hides it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BattleField
{
	public class BattleFieldMap : MonoBehaviour 
	{
		[Header("Inspectors")]
		[SerializeField]
		private Image map;
		
		
		public void SetInformation(int series_id)
		{
			if(series_id == (int)def.SeriesID.Shinjuku)
			{
				this.map.enabled = true;
				this.map.color = def.GameSystem.COLOR_TRANSPARENCY;
				
				// Stopping any running tween first makes a repeated call restart the fade from
				// transparent.
				iTween.Stop(this.map.gameObject);
				iTween.ValueTo(
					this.map.gameObject,
					iTween.Hash(
					"from", 0f,
					"to", 1f,
					"delay", 0.2f,
					"time", 0.26f,
					"onupdatetarget", this.gameObject,
					"onupdate", "OnUpdateMap")
				);
				
			}
			else
			{
				this.map.enabled = false;
			}
		}
		
		private void OnUpdateMap(float value)
		{
			this.map.color = new Color(1f, 1f, 1f, value);
		}
	}
}
