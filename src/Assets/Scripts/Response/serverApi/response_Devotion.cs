/*
 * Devotion response made of a status string plus one updated seed record and one updated character
 * record. Each record sits in a small class whose only field is update, rather than in the
 * array-based change sets.
 */
using System;
using trn;

namespace response
{
	[Serializable]
	public class response_Devotion : response.ResponseBase 
	{
		public	devotion_result		devotion_result;
	    public	trn_seed_stack      trn_seed_stack;                     // シードストック
	    public	trn_character_stack trn_character_stack;                // キャラスタック
	}

    [Serializable]
    public class devotion_result
    {
        public string status;
    }

    [Serializable]
    public class trn_seed_stack
    {
        public trn_SeedStack update;									// 変更
    }
    [Serializable]
    public class trn_character_stack
    {
        public trn_CharacterStack update;								// 変更
    }
}
