using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// バトルフィールド 出現難易度.
/// </summary>
public class BattleFieldDungeonLevel : MonoBehaviour 
{
	
	public Image image;
	public Sprite[] sources;
	
	
	
	// Use this for initialization
	void Start() 
	{
		
	}
	
	public void SetInformation(int level)
	{
		
		{
			this.image.enabled = true;
			// Level is 1-based: level 1 shows sources[0]; level 0 or beyond sources.Length throws.
			this.image.sprite = sources[level-1];
		}
		
	}
}
