/*
 * Writes a request into a WWWForm: first four Device values, then every public instance field of
 * the actual subclass, found by reflection, as data[fieldname].
 */
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

namespace send
{
	/// <summary>
	/// 送信データの基底. 公開フィールドを data[名前] としてフォームに書く
	/// </summary>
	public class SendBase
	{
		public void AddForm(WWWForm form)
		{
			form.AddField("data[login_id]", Device.LoginId);
			form.AddField("data[token]", Device.Token ?? string.Empty);
			form.AddField("data[mst_version]", Device.MstVersion);
			form.AddField("data[appli_version]", Device.ApplicationVersion);

			foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				object value = field.GetValue(this);
				// Lists and arrays post one field per element, so [5, 9] becomes data[ids][0]=5
				// and data[ids][1]=9. An empty list posts nothing, and a null one posts a single
				// empty field.
				if (value is IList && !(value is string))
				{
					IList list = (IList)value;
					for (int i = 0; i < list.Count; i++)
					{
						form.AddField("data[" + field.Name + "][" + i + "]", ToText(list[i]));
					}
				}
				else
				{
					form.AddField("data[" + field.Name + "]", ToText(value));
				}
			}
		}

		private static string ToText(object value)
		{
			if (value == null)
			{
				return string.Empty;
			}
			if (value is DateTime)
			{
				return ((DateTime)value).ToString("yyyy-MM-dd");
			}
			if (value is bool)
			{
				return (bool)value ? "1" : "0";
			}
			// Enums give their member name, not their number.
			return value.ToString();
		}
	}
}
