/*
 * Plays a countdown by showing this object's children one at a time, one second each, with a sound
 * for each frame. The whole object pops in by scaling. Show resets the state and returns the total
 * time. Update then advances frames as the counter fills and rescales. Hide turns every child off
 * and ends the sequence once the frames run out.
 */
using UnityEngine;
using ALRITRA.Engine.Audio;

public class Countdown : MonoBehaviour
{
  public const float FRAME_TIME_1 = 0.2f;
  public const float FRAME_TIME_2 = 0.2f;
  public const float FRAME_TIME_3 = 0.6f;
  public const float FRAME_TIME = 1.0f;

  public const float SCALE_START = 0.0f;
  public const float SCALE_OVER = 1.2f;
  public const float SCALE_END = 1.0f;

  private float ctr;
  private int frame;

  private bool showingCountdown;

  public readonly AudioManager.SoundFiles[] frameSounds = 
  {
      AudioManager.SoundFiles.SFX_Green_Coin_Combo_1,
      AudioManager.SoundFiles.SFX_Green_Coin_Combo_2,
      AudioManager.SoundFiles.SFX_Green_Coin_Combo_3,
      AudioManager.SoundFiles.SFX_MenuBCK
  };
	
  public bool IsShowing()
  {
    return( showingCountdown );
  }

  public void Start()
  {
    showingCountdown = false;
    Hide();
  }

  public void Update()
  {
    if( !showingCountdown ){
      return;
    }

    ctr += Time.deltaTime;
    if( ctr >= FRAME_TIME ){
      AdvanceFrame();
    }

    UpdatePanels();
  }

  public float Show()
  {
    Hide();
    showingCountdown = true;
    frame = -1; // gets advanced once

    UpdatePanels();

    // The extra second covers the blank step at frame −1. For example, three children give 1.0 × 4
    // = 4 seconds.
    float duration = FRAME_TIME * (transform.childCount+1);
    return( duration );
  }

  public void Hide()
  {
    int maxChildren = transform.GetChildCount();
    for( int i = 0; i < maxChildren; i++ ){
      Transform child = transform.GetChild(i);
      child.renderer.enabled = false;
    }
    showingCountdown = false;
  }

  private void AdvanceFrame()
  {
    int prevFrame = frame;
    ctr = 0;
    frame++;
    // After the last child the countdown hides itself, so IsShowing turns false without any action
    // from the caller.
    if( frame >= transform.childCount ){
      Hide();
    }else{
      if( prevFrame >= 0 ){
        transform.GetChild(prevFrame).renderer.enabled = false;
      }

      Transform t = transform.GetChild(frame);
      t.renderer.enabled = true;

      // Children beyond the four listed sounds are shown silently.
      if (frame < frameSounds.Length)
      {
        AudioManager.Instance.PlaySound(frameSounds[frame]);
      }
    }
  }

  private void UpdatePanels()
  {
    if( showingCountdown ){
      // ok we know the SCALE, we need to lerp


      float scale = 0.0f;
      // The scale rises 0 → 1.2 over 0.2 s, settles 1.2 → 1.0 over the next 0.2 s, then holds at
      // 1.0. For example, at ctr 0.3 it is lerp(1.2, 1.0, 0.5) = 1.1. Because ctr restarts on each
      // frame advance, every child pops in again.
      if( ctr < Countdown.FRAME_TIME_1 ){
        scale = Mathf.Lerp( Countdown.SCALE_START, Countdown.SCALE_OVER, ctr / Countdown.FRAME_TIME_1 );
      }else if( ctr < Countdown.FRAME_TIME_1+Countdown.FRAME_TIME_2 ){
        scale = Mathf.Lerp( Countdown.SCALE_OVER, Countdown.SCALE_END, (ctr-Countdown.FRAME_TIME_1) / Countdown.FRAME_TIME_2 );
      }else{
        scale = Countdown.SCALE_END;
      }
      transform.localScale = new Vector3( scale, scale, 1.0f );
    }else{
      transform.localScale = Vector3.zero;
    }
  }
}
