/*
 * Scenery pipe that textures its children once in Start and then scrolls left at the global scroll
 * speed every frame while the game is running.
 */
using UnityEngine;

namespace ALRITRA.Engine.Gfx
{
    public class TransitionPipe : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                // Only the child named PipeFront gets the first texture; every other child,
                // whatever its name, gets the second.
                if (transform.GetChild(i).name == "PipeFront")
                {
                    transform.GetChild(i).renderer.material.SetTexture("_MainTex", (Texture2D)Resources.Load("Textures/Background/Pipe_OL"));
                }
                else
                {
                    transform.GetChild(i).renderer.material.SetTexture("_MainTex", (Texture2D)Resources.Load("Textures/Background/Pipe_UL"));
                }

            }
        }

        // Update is called once per frame
        void Update()
        {
            if(SpawnManager.Instance.GameStopped)
            {
                return;
            }
            // Scaling by deltaTime keeps the speed independent of frame rate; e.g. speed 2 at a
            // 0.016 s frame moves 0.032 units left.
            transform.Translate(new Vector3(-SpawnEngine.Instance.GlobalScrollSpeed * Time.deltaTime, 0, 0));
        }
    } // TransitionPipe
} // ALRITRA.Engine.Gfx
