/*
 * Label that, on every update, copies effect, gradient, spacing, offset and color settings from an
 * assigned UIFontStyle before running the normal label update.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/Custom/Label")]
public class UILabelCustom : UILabel 
{
	public const string M_LABEL_STYLE 	= "mLabelStyle";

	[SerializeField][HideInInspector]
	UIFontStyle mLabelStyle;


	protected override void OnUpdate ()
	{
		// With no style assigned, the label keeps its own settings.
		if (null != mLabelStyle) 
		{
			effectStyle 	= mLabelStyle.effectStyle;
			effectColor 	= mLabelStyle.effectColor;
			effectDistance 	= mLabelStyle.effectDistance;
			applyGradient 	= mLabelStyle.applyGradient;
			gradientTop 	= mLabelStyle.gradientTop;
			gradientBottom 	= mLabelStyle.gradientBottom;
			spacingX 		= mLabelStyle.spacingX;
			spacingY 		= mLabelStyle.spacingY;
			expandOffset	= mLabelStyle.expandOffset;
			color			= mLabelStyle.color;
		}

		base.OnUpdate ();
	}
}
