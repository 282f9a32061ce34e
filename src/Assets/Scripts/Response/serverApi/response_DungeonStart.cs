/*
 * Dungeon start response holding the log as nested arrays: DungeonLog entries contain LI rows, and
 * each row has a TX of Detail and Title records. Both helpers read dungeon_log[0], so that array
 * needs at least one entry.
 */
using System;
using trn;

namespace response
{
	[Serializable]
	public class response_DungeonStart : response.ResponseBase 
	{
		public	DungeonLog[] dungeon_log;
		
		public TicketStack trn_ticket_stack;
		
		public DungeonLog GetDungeonLog {
			get {
				return dungeon_log[0];
			}
		}

		/// <summary>
		/// Walks every LI in the first log and skips rows with no detail array. It returns s1 of
		/// the first Detail whose mtid is 190203, or "C" when no row matches.
		/// </summary>
		public string Rank
		{
			get
			{
				foreach (var log in dungeon_log[0].li)
				{
					var details = log.tx.detail;
					if (details == null) continue;
					foreach (var detail in details)
					{
						if (detail.mtid == 190203)
						{
							return detail.s1;
						}
					}
				}
				return "C";
			}
		}
	}

	[Serializable]
	public class DungeonLog
	{
		public int tpid;
		public int mdid;
		public string sdate;
		public string edate;
		public string ddate;
		public int log_seconds;
		public LI[] li;
	}

	[Serializable]
	public class LI
	{
		public int lno;
		public int fno;
		public int bn;
		public int @in;
		public int tn;
		public int dn;
		public int ab;
		public int mid1;
		public int mid2;
		public int mid3;
		public int ctg;
		public TX tx;
	}

	[Serializable]
	public class TX
	{
		public Detail[] detail;
		public Title[] title;
	}

	[Serializable]
	public class Detail
	{
		public int mtid;
		public int no;
		public string s1;
		public string s2;
		public string s3;
		public string s4;
		public string s5;
		/// <summary>
		/// Builds a new array on each call in the order s1 to s5, so index 0 holds s1.
		/// </summary>
		public string[] GetS()
		{
			return new[] { s1, s2, s3, s4, s5 };
		}
	}

	[Serializable]
	public class Title
	{
		public int mtid;
		public string s1;
		public string s2;
		public string s3;
		public string s4;
		public string s5;
		public string[] GetS()
		{
			return new[] { s1, s2, s3, s4, s5 };
		}
	}
}
