/*
 * Draws localized text with a pool of maxChars textured quads, one per character, parented to this
 * object. OnEnable builds the pool, then calls Localize. Localize picks the font letters and sheet
 * texture for the current language, sets the language scale and redraws the stored text; it runs
 * again on each language change. RenderText fills quads from quadPen onward, shrinking the text to
 * fit lineLength and shifting it by the alignment flags. Successive calls append until ClearText
 * hides all quads and resets the pen.
 */
using UnityEngine;
using System.Collections.Generic;
using ALRITRA.Engine.Localization;

namespace ALRITRA.Engine.Gfx
{
    public class TextRenderer : MonoBehaviour
    {
        /// <summary>
        /// The quad pool; null until the first OnEnable.
        /// </summary>
        private GameObject[] quads;
        /// <summary>
        /// Index of the next free quad; RenderText advances it and ClearText sets it back to 0.
        /// </summary>
        private int quadPen;
        /// <summary>
        /// Pool size, and so the most characters that can be drawn between clears.
        /// </summary>
        public int maxChars = 128;
        /// <summary>
        /// Localize changes this material's mainTexture in place, which every quad sharing it sees.
        /// </summary>
        public Material fontSheet;
        public float scale = 1f;

        /// <summary>
        /// The last string and suffix drawn; Localize redraws these after a language change.
        /// </summary>
        public StringNames ThisRenderersText;
        public string additionalText;
        /// <summary>
        /// Glyph metrics keyed by character code, taken from the active language's font.
        /// </summary>
        private Dictionary<int, FontLetter> fontLetters;
		public string layerName;
		
		/// <summary>
		/// Widest the text may be, in GetStringWidth units, before RenderText shrinks it to fit.
		/// </summary>
		public float lineLength;
		public bool multiLine;
		/// <summary>
		/// languageScaling is scale times the per-language factor; additionalScaling is that value
		/// after fitting to lineLength, and glyph sizes use it.
		/// </summary>
		private float additionalScaling = 1f;
		private float languageScaling = 1f;
		
        /// <summary>
        /// Bit flags for RenderText; combine them with |. CenterH is checked before Right, and
        /// CenterV before Bottom; Left and Top are never tested because they are the zero-offset
        /// defaults.
        /// </summary>
        public const int AlignNone = 0;
        public const int AlignLeft = 1;
        public const int AlignRight = 2;
        public const int AlignCenterH = 4;
        public const int AlignTop = 8;
        public const int AlignBottom = 16;
        public const int AlignCenterV = 32;

        public void OnEnable()
        {
            // The subscription is made on every enable and removed in OnDisable.
            LocalizationManager.Instance.ChangedLanguageEvent += LanguageChangedCallback;

            // The quads an earlier enable built are destroyed before the new pool is made.
            if (quads != null)
            {
                foreach (GameObject q in quads)
                {
                    Destroy(q);
                }
            }

            // create qauds for any characters
            quads = new GameObject[maxChars];

			// setup unity layer
			int layerID = -1;
			// An empty name, like a missing one, leaves the layer as it is.
			if(!string.IsNullOrEmpty(layerName))
			{
				layerID = LayerMask.NameToLayer( layerName );
				gameObject.layer = layerID;
			}
			
            // setup individual characters
            for (int i = 0; i < maxChars; i++)
            {
                // create mesh
                Mesh mesh = new Mesh();

                // A unit quad in the XZ plane. After the 90 degree turn below it hangs down and
                // right from its origin, so a glyph's position is its top-left corner.
                Vector3[] vertices = new[]
                                         {
                                             new Vector3(0f, 0f, 0), new Vector3(1f, 0f, 0), new Vector3(0f, 0f, 1),
                                             new Vector3(1f, 0f, 1)
                                         };

                // v is 1 at the top edge and 0 at the bottom, matching the 1 - y flip that
                // RenderText writes for each glyph.
                Vector2[] uv = new[] { new Vector2(0, 1), new Vector2(1, 1), new Vector2(0, 0), new Vector2(1, 0) };
                Vector3[] normals = new[]
                                        {
                                            new Vector3(0, 1, 0), new Vector3(0, 1, 0), new Vector3(0, 1, 0),
                                            new Vector3(0, 1, 0)
                                        };
                // Two triangles, 0-1-2 and 2-1-3, cover the quad.
                int[] tris = new[] { 0, 1, 2, 2, 1, 3 };

                mesh.vertices = vertices;
                mesh.uv = uv;
                mesh.triangles = tris;
                mesh.normals = normals;

                // create mesh filter
                GameObject ch = new GameObject();
                ch.AddComponent(typeof (MeshFilter));
				ch.AddComponent(typeof (MeshRenderer));
			
				if(!string.IsNullOrEmpty(layerName))
                {
					ch.layer = layerID;
				}
				
                MeshFilter mf = ch.GetComponent<MeshFilter>();
                mf.mesh = mesh;
                quads[i] = ch;
                ch.name = "c";

                // create renderer
                ch.renderer.material = fontSheet;

                // Hidden until RenderText assigns a glyph to it.
                ch.renderer.enabled = false;

                // Parenting lets ClearText's GetComponentsInChildren reach these quads.
                ch.transform.parent = gameObject.transform;
                
				
				// fix orientation
				ch.transform.Rotate( Vector3.right, 90 );
            }


            // Localize draws the stored text into the fresh pool, so text set in the inspector
            // shows on enable.
            quadPen = 0;
			Localize();
        }

        public void OnDisable()
        {
            LocalizationManager.Instance.ChangedLanguageEvent -= LanguageChangedCallback;
        }
		
		/// <summary>
		/// Moves this object and every pooled quad to the layer; needs the pool that OnEnable
		/// builds.
		/// </summary>
		public void SetLayer( int layer )
		{
			gameObject.layer = layer;
			foreach(GameObject quad in quads)
			{
				quad.layer = layer;
			}
		}

        public void ClearText()
        {
            // Hides every active MeshRenderer on this object and all its children, not only the
            // pooled quads.
            Component[] childRenderers = gameObject.GetComponentsInChildren(typeof(MeshRenderer));
            for (int i = 0; i < childRenderers.Length; i++)
            {
                ((MeshRenderer)childRenderers[i]).enabled = false;
            }

	    // Before the first enable there is no pool; the pen is still reset so the next RenderText
	    // starts at quad 0.
	    if (quads == null)
            {
                quadPen = 0;
                return;
            }
            // Also reaches pooled quads that are inactive, which GetComponentsInChildren skips by
            // default.
            foreach (GameObject q in quads)
            {
                q.renderer.enabled = false;
            }
	
            quadPen = 0;
        }

        private void LanguageChangedCallback()
        {
			Localize();
        }
		
		public void Localize()
		{
            // Redefine font & material
            fontLetters = LocalizationManager.Instance.GetActiveFont();

            // English uses scale unchanged. Japanese and Korean use the Eastern sheet and other
            // languages the International one, both at twice scale.
            if (LocalizationManager.Instance.CurrentLanguage == Languages.English)
            {
                fontSheet.mainTexture = LocalizationManager.Instance.GetFonttexture(FontTypes.English);
				languageScaling = 1f * scale;
            }
			else if (LocalizationManager.Instance.CurrentLanguage == Languages.Japanese || LocalizationManager.Instance.CurrentLanguage == Languages.Korean)
			{
				fontSheet.mainTexture = LocalizationManager.Instance.GetFonttexture(FontTypes.Eastern);
				languageScaling = scale * 2f;
			}
            else
            {
				fontSheet.mainTexture = LocalizationManager.Instance.GetFonttexture(FontTypes.International);
				languageScaling = scale * 2f;
            }

            // Clearing first makes Localize replace the drawn text rather than append to it.
            ClearText();
            RenderText(ThisRenderersText, additionalText);			
		}

        public void RenderText(StringNames stringName, string additionalText, int alignment)
        {
            // A full pool draws nothing; ClearText must run before the quads can be reused.
            if (quadPen >= maxChars)
            {
                return;
            }

            // render a string
            string fullString = LocalizationManager.Instance.GetLocalizedString(stringName) + additionalText;

            Vector3 currentPos = transform.position;
            // Only the latest call is stored, so after appended calls Localize redraws just the
            // last string.
            ThisRenderersText = stringName;
            this.additionalText = additionalText;
            // offset position to accommodate text alignment
            // get scaling factor if we need to
			float unscaledWidth;
            // Each call starts from the language's scale, so repeated calls do not shrink further.
            // For example, 2 shrunk to fit by 0.5 gives 1, and the next call starts from 2 again.
            additionalScaling = DetermineScaling(fullString, languageScaling, out unscaledWidth);

            // The tallest glyph times scale; only vertical alignment uses it.
            float height = GetStringHeight(fullString);

            Vector3 currentScale = transform.lossyScale;
			
            // World scale times the fit factor; it sets the world distance between glyphs.
            currentScale = currentScale * additionalScaling;

            // horizontal alignment offsets
            float xOffset;
            if ((alignment & TextRenderer.AlignCenterH) != 0)
            {
                // For example, unscaledWidth 10 with currentScale.x 0.5 moves the start 2.5 left
                // of the transform.
                xOffset = -unscaledWidth / 2f;
            }
            else if ((alignment & TextRenderer.AlignRight) != 0)
            {
                xOffset = -unscaledWidth;
            }
            else
            {
                xOffset = 0;
            }

            // vertical alignment offsets
            float yOffset;
            if ((alignment & TextRenderer.AlignCenterV) != 0)
            {
                // Glyphs hang down from their top edge, so centering raises the start by half the
                // height.
                yOffset = height / 2f;
            }
			else if ((alignment & TextRenderer.AlignBottom) != 0)
            {
                yOffset = height;
            }
            else
            {
                yOffset = 0f;
            }


            // additionalScaling is already inside currentScale.
            xOffset *= currentScale.x;
            yOffset *= currentScale.y;
            currentPos.x += xOffset;
            currentPos.y += yOffset;

            for (int i=0; i <  fullString.Length; ++i)
            {
                // Each character takes the next pooled quad, whether or not it ends up drawn.
                GameObject q = quads[quadPen++];

                int index = (int)fullString[i];

                // if character doesn't exist, replace with space
                if (!fontLetters.ContainsKey(index))
                {
                    Debug.LogWarning(((char)index) + " not in font... int code is: " + index);
                    // Code 32 is a space; the font must contain it, or the lookup below throws.
                    index = 32;
                }

                // get current character info
                FontLetter letterInformation = fontLetters[index];

                // get UV's
                float x = letterInformation.X;
                // The letter's X, Y, Width and Height serve both as sheet UVs, with Y from the top
                // (hence 1 - y below), and as the quad's size.
                float y = letterInformation.Y;

                float x2 = x + letterInformation.Width;
                float y2 = y + letterInformation.Height;

                // get position
                // get bearings based on scale
                Vector3 charPosition = currentPos;
                charPosition.x += letterInformation.XOffset * currentScale.x;
                charPosition.y -= letterInformation.YOffset * currentScale.y; // y is flipped so minus is plus

                // modify UV's on the mesh to represent that character
                MeshFilter mf = q.GetComponentInChildren<MeshFilter>();
                // A quad without a MeshFilter is skipped, but its pool slot stays used.
                if (mf == null)
                {
                    continue;
                }

                Mesh m = mf.mesh;

                Vector2[] uv = new Vector2[4];
                // UVs follow the vertex order from OnEnable: top-left, top-right, bottom-left,
                // bottom-right.
                uv[0] = new Vector2(x, 1f - y);
                uv[1] = new Vector2(x2, 1f - y);
                uv[2] = new Vector2(x, 1f - y2);
                uv[3] = new Vector2(x2, 1f - y2);

                m.uv = uv;

                // Enable and commit
                q.renderer.enabled = true;
                q.transform.position = charPosition;


                // increment where we are for the next character
                currentPos.x += (letterInformation.XOffset + letterInformation.XAdvance) * currentScale.x;


                // change current letter size
                float w = letterInformation.Width;
                float h = letterInformation.Height;

                // Width and height go on local X and Z, the quad's axes before its 90 degree turn.
                // They use only additionalScaling because a child already inherits the parent's
                // scale.
                q.transform.localScale = new Vector3(w*additionalScaling, 1, h*additionalScaling);

                // End early if no more room for text
                if (quadPen >= maxChars)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Top-left alignment, which gives zero offsets.
        /// </summary>
        public void RenderText(StringNames stringName, string additionalText)
        {
            RenderText(stringName, additionalText, TextRenderer.AlignTop | TextRenderer.AlignLeft);
        }
		/// <summary>
		/// Sums XOffset plus XAdvance times scale for each character, using the same metrics as
		/// RenderText's advance. For example, two letters with XOffset 1 and XAdvance 9 at scale
		/// 0.5 give 10.
		/// </summary>
		public float GetStringWidth(string fullString)
		{
			float fullWidth = 0;
			
			FontLetter letterInformation;
			int index;
			
			for (int i=0; i <  fullString.Length; ++i)
			{
				index = (int)fullString[i];
				
				// if character doesn't exist, replace with space
				if (!fontLetters.ContainsKey(index))
				{
					Debug.LogWarning(((char)index) + " not in font... int code is: " + index);
					index = 32;
				}
				
				// get current character info
				letterInformation = fontLetters[index];
				
				fullWidth += (letterInformation.XOffset + letterInformation.XAdvance)*scale;
			}
			return fullWidth;
		}
		public float GetStringHeight(string fullString)
		{
			if(fullString.Length == 0)
			{return 0f;}
			
			float fullHeight = 0;
			
			FontLetter letterInformation;
			int index;
			
			for (int i=0; i <  fullString.Length; ++i)
			{
				index = (int)fullString[i];
				
				// if character doesn't exist, replace with space
				if (!fontLetters.ContainsKey(index))
				{
					Debug.LogWarning(((char)index) + " not in font... int code is: " + index);
					index = 32;
				}
				
				// get current character info
				letterInformation = fontLetters[index];
				
				// get tallest height
				float fullHeightTemp = letterInformation.Height*scale;
				if(fullHeight < fullHeightTemp)
				{
					fullHeight = fullHeightTemp;
				}
 			}
			return fullHeight;
		}

		/// <summary>
		/// Shrinks but never enlarges. The width is measured at the field scale inside
		/// GetStringWidth, while the scale parameter only multiplies the result. For example, width
		/// 30, lineLength 12 and scale 1 give 0.4; a width of 12 or less returns scale unchanged.
		/// </summary>
		private float DetermineScaling(string fullString, float scale, out float unscaledWidth)
		{
			// length of all characters plus offsets
			unscaledWidth = GetStringWidth(fullString);
			
			float newScale = 1;
			if( unscaledWidth > lineLength )
			{
				newScale = lineLength / unscaledWidth;
			}
			
			return scale*newScale;
		}
		/// <summary>
		/// Gives the same result, discarding the measured width.
		/// </summary>
		private float DetermineScaling(string fullString, float scale)
		{
			float temp = 0;
			return DetermineScaling(fullString, scale, out temp);
		}
    }
}
