/*
 * Toggle that also fades extra graphics with its isOn state: fully opaque when on, transparent
 * when off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Core.CustomControls
{
	public class MultiGraphicToggle : Toggle
	{
		[SerializeField]	private	Graphic[]	m_arGraphics;  //Graphic controls that should be toggled alongside this toggle

		protected override void PlayEffect(bool instant)
		{
			base.PlayEffect(instant);

			if (m_arGraphics == null)			return;
			//---------------------------------------
			for (int i = 0; i < m_arGraphics.Length; i++)
			{
				// The fade lasts 0.1 seconds unless instant and ignores time scale; null entries
				// are skipped.
				Graphic gControl = m_arGraphics[i];
				if (gControl == null)	continue;
				//--------------------------------

				gControl.CrossFadeAlpha(isOn ? 1 : 0, instant ? 0 : 0.1f, true);
			}
		}
	}
}
