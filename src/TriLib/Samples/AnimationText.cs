using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using TriLib.Samples;

namespace TriLib.Samples
{
    /// <summary>
    ///   <para>Example class used to manage the Animation List.</para>
    /// </summary>

    public class AnimationText : MonoBehaviour, ISelectHandler

    {

        /// <summary>
        ///   <para>Gets or sets this instance text.</para>
        /// </summary>
        public string Text
        {
            // Reads the Text component on every access; the object must carry a UI Text or this
            // throws.
            get { return GetComponent<UnityEngine.UI.Text>().text; }
            set { GetComponent<UnityEngine.UI.Text>().text = value; }
        }

        /// <summary>
        ///   <para>Called when the user selects this Animation.</para>
        /// </summary>
        /// <param name="eventData">The associated event data.</param>
        public void OnSelect(BaseEventData eventData)
        {
            // Passes the displayed text, so the label must equal the animation name that the
            // window expects.
            AssetLoaderWindow.Instance.HandleEvent(Text);
        }
    }
}
