/*
 * Opens a mail draft. Releasing the child "Button" builds a mailto URI with no recipient from the
 * public subject and body fields and hands it to Application.OpenURL.
 */
using LocalExt;
using UnityEngine;
using static UserInput;
public class MailButtonComponent : LocalMono
{
	SimplePolygon mailButton;
	public string EMailBody   = string.Empty;
	public string EmailSubject = string.Empty;

	protected override void onAwake()
	{
		this.mailButton = this.GetComponentFromChildren<SimplePolygon> ("Button");
		this.mailButton.visible = true;
		this.mailButton.DirtyFlag = true;
		
		mailButton.AddOnMouseUpCallback ("MailButton", (arg1, arg2) => {
			// Percent-encoding keeps spaces, ampersands and line breaks in the text from breaking
			// the query, so "a b&c" becomes "a%20b%26c".
			var emailBody = System.Uri.EscapeDataString (EMailBody);
			var emailSubject = System.Uri.EscapeDataString (EmailSubject);
			Debug.Log ("mailto:?subject=" + emailSubject + "&body=" + emailBody);
			Application.OpenURL ("mailto:?subject=" + emailSubject + "&body=" + emailBody);
			return true;
		});
	}

	protected override void onStart()
	{
	}

	protected override void onUpdate()
	{
		MouseProcess ("MailButton");
	}
}
