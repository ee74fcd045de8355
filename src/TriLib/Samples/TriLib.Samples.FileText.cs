/*
 * A UI list entry that passes its type and shown text to the shared FileOpenDialog when it becomes
 * selected.
 */
using System.Runtime.CompilerServices;
using TriLib.Samples;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TriLib.Samples
{
	public class FileText : MonoBehaviour, ISelectHandler, IEventSystemHandler
	{
		/// <summary>
		/// Reads and writes the text of the Text component on the same object, so that component
		/// must be present.
		/// </summary>
		public string Text
		{
			get
			{
				return base.GetComponent<Text>().text;
			}
			set
			{
				base.GetComponent<Text>().text = value;
			}
		}

		public ItemType ItemType { get; set; }

		public void OnSelect(BaseEventData eventData)
		{
			FileOpenDialog.Instance.HandleEvent(ItemType, Text);
		}
	}
}
