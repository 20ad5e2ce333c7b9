/*
 * A scan button that, when pressed, spawns an active copy of QRObject.Instance's game object and
 * plays the scan sound. It records its scale on each enable and puts it back on disable.
 */
using UnityEngine;
using ALRITRA.Engine;
using ALRITRA.Engine.Audio;
using ALRITRA.Engine.Player;


namespace ALRITRA.Engine.Gfx
{
	public class ScanCharacterButton : Button {
	    public TextRenderer text;
		public GameObject icon;
		Vector3 startScale;
		float timePassed;

	    void OnEnable()
	    {
			// Taken fresh on every enable, so OnDisable restores the scale the button had when it
			// was last shown.
			startScale = transform.localScale;
			timePassed = 0;
			
			renderer.enabled = collider.enabled = true;
			text.gameObject.SetActive( true );
			icon.SetActive( true );
		}
		
		void OnDisable()
		{
			// reset scale
			transform.localScale = startScale;
		}
		
		void OnMouseDown() {
			base.OnMouseDown();

            GameObject q = Instantiate(QRObject.Instance.transform.gameObject) as GameObject; 
            q.SetActive( true );

            AudioManager.Instance.PlaySound( AudioManager.SoundFiles.SFX_MenuScanPet );
	    }
		
		void OnMouseUp()
		{
			
		}
		
		// Update is called once per frame
		void Update () {
	       
		}

	}
}
