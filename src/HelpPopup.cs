using UnityEngine;

/// <summary>
/// Help popup with two buttons that open an in-app web view on a learn page or a support page. The
/// page path uses the current language, and closing the popup hides the web view.
/// </summary>
public class HelpPopup : PopupBase
{
	public UILabel _LearnLabel;

	public UILabel _LearnButtonLabel;

	public UILabel _SupportLabel;

	public UILabel _SupportButtonLabel;

	public override void closePressed()
	{
		base.closePressed();
		DeactivateWebView();
	}

	private void DeactivateWebView()
	{
		WebMediator.Hide();
	}

	protected override void initBG()
	{
		base.initBG();
		_TitleLabel.text = TextManager.Instance.getText("TID_help");
		_LearnLabel.text = TextManager.Instance.getText("TID_how_to_play_question");
		_LearnButtonLabel.text = TextManager.Instance.getText("TID_learn_now");
		_SupportLabel.text = TextManager.Instance.getText("TID_support_question");
		_SupportButtonLabel.text = TextManager.Instance.getText("TID_support_rescue");
	}

	public void OpenLearn()
	{
		goToLearnURL();
	}

	public void OpenSupport()
	{
		goToSupportURL();
	}

	private void goToLearnURL()
	{
		// The web view is installed on first use, so LoadUrl and Show always run on an installed
		// mediator.
		if (!WebMediator.IsInstalled())
		{
			WebMediator.Install();
		}
		
		string url = GetURL("http://www.game-home.example/{0}/home/");
		WebMediator.LoadUrl(url);
		WebMediator.Show();
	}

	/// <summary>
	/// Replaces {0} in the format with "es" or "pt" when that is the current language and with "en"
	/// otherwise. A current language of "fr" gives "en".
	/// </summary>
	private string GetURL(string format)
	{
		string currentLanguage = TextManager.CURRENT_LANGUAGE.ToString();
		string text;
		if (currentLanguage == "es")
		{
			text = "es";
		}
		else if (currentLanguage == "pt")
		{
			text = "pt";
		}
		else
		{
			text = "en";
		}
		return string.Format(format, text);
	}

	private void goToSupportURL()
	{
		if (!WebMediator.IsInstalled())
		{
			WebMediator.Install();
		}
		
		string url = GetURL("http://support.help-desk.example/customer/{0}/portal/articles?b_id=13811&application=AppWeb");
		WebMediator.LoadUrl(url);
		WebMediator.Show();
	}

	protected override Vector3 getStartOffsetPosition()
	{
		// Returns the saved relative position shifted one unit along x.
		return Vector3.right + _SavedRelativePos;
	}
}
