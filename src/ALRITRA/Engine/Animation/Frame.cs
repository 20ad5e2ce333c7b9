using UnityEngine;
using ALRITRA.Engine.Assets;

namespace ALRITRA.Engine.Animation
{
	/// <summary>
	/// One frame of a sequence: a rect of a sheet texture, and where and how big the quad shows it.
	/// </summary>
	public class Frame
	{
		private string textureName;
		private Vector2 textureOffset;
		private Vector2 textureScale;
		private Vector3 positionModifier;
		private Vector3 scale;

		/// <summary>
		/// The rect is in texture coordinates (0 to 1): x and y become the texture offset, w and h
		/// the texture scale. The degrees are the quad's x and y scale, the offsets its local
		/// position.
		/// </summary>
		public Frame(string textureName, float rectX, float rectY, float rectW, float rectH,
		             float xDegree, float yDegree, float offsetX, float offsetY)
		{
			this.textureName = textureName;
			this.textureOffset = new Vector2(rectX, rectY);
			this.textureScale = new Vector2(rectW, rectH);
			this.scale = new Vector3(xDegree, yDegree, 1f);
			this.positionModifier = new Vector3(offsetX, offsetY, 0f);
		}

		/// <summary>
		/// Shows this frame on the material: its sheet texture, found by name through AssetManager,
		/// and its rect.
		/// </summary>
		public void SetFrame(Material material)
		{
			material.SetTexture("_MainTex", AssetManager.Instance.GetTexture(this.textureName));
			material.SetTextureOffset("_MainTex", this.textureOffset);
			material.SetTextureScale("_MainTex", this.textureScale);
		}

		public Vector3 PositionModifier
		{
			get { return this.positionModifier; }
		}

		public Vector3 Scale
		{
			get { return this.scale; }
		}
	}
}
