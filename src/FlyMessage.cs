/*
 * Shows a coloured text message by activating its object and playing the Animator's StartAnimation
 * state; Init clears the text and hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlyMessage : MonoBehaviour {

	Text _txtComponent;
	float alpha = 1;

	/// <summary>
	/// Caches the Text component on first access so later calls skip GetComponent.
	/// </summary>
	private Text txtComponent {
		get {
			if( _txtComponent == null ) {
				_txtComponent = GetComponent<Text>();
			}

			return _txtComponent;
		}
	}



	public void Init()
	{
		txtComponent.text = string.Empty;
		this.gameObject.SetActive(false);
	}

	public virtual void StartShow( string _str, Color _color ) {
		this.gameObject.SetActive( true );

		txtComponent.text = _str;
		txtComponent.color = _color;

		GetComponent<Animator>().Play( "StartAnimation" );
	}

	public virtual void Close() {
	}

	public void ForceHide() {
		this.gameObject.SetActive( false );
	}

}
