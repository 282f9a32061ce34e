/*
 * Message box response made of a paged list of MessageBox headers and a MessageDetail body. The
 * body can arrive either at the top level or inside the list.
 */
using System;

namespace response
{
	[Serializable]
	public class response_GetMessage : response.ResponseBase 
	{
		public	MessageList			message_list;                       // メッセージリスト
		public	MessageDetail		message_detail;
	}

	[Serializable]
	public class MessageList
	{
		public	string			page;									// 現在のページ数
		public	MessageBox[]	item;
		public	MessageDetail	message_detail;
	}

	[Serializable]
	public class MessageBox
	{
		public int message_id;
		public string title;
		public int reward;
		public int view_flg;
		public string regist_date;
		
		/// <summary>
		/// Both properties are plain casts of the raw ints to def enums. C# does not check the
		/// value, so an integer with no matching member still converts.
		/// </summary>
		public def.PresentType PresentType
		{
			get
			{
				return (def.PresentType) reward;
			}
		}
		public def.PresentStatus PresentStatus
		{
			get
			{
				return (def.PresentStatus) view_flg;
			}
		}
	}

	[Serializable]
	public class MessageDetail
	{
		public	string					context;									
		public	MessageDetailItem[]		item;		
		public	int						view_flg;
	}

	[Serializable]
	public class MessageDetailItem
	{
		public	string					name;		// 報酬の種類									
		public	int						count;
	}
}
