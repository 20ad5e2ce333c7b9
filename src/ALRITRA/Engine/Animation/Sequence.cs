using UnityEngine;
using System.Collections.Generic;
namespace ALRITRA.Engine.Animation
{
	/// <summary>
	/// Sequence is a collection of frames to be played together.
	/// It holds the states to switch across the timeline
	/// </summary>
	public class Sequence
	{
		public Sequence()
		{
			this.frames = new Dictionary<int,Frame>();
			this.currentIndex = 0;
		}
		
		private Dictionary<int, Frame> frames = null;
		private int currentIndex = 0;
		private OffsetModifier offsetModifier = null;
		
		public int Count {
			get { return this.frames.Count;}
		}
		
		public void SetOffsetModifier(OffsetModifier modifier)
		{
			this.offsetModifier = modifier;
		}
		
		public void StartSequence(Transform transform, Material material)
		{
			this.currentIndex = 0;
			this.setFrame (transform, material);
		}
		
		public void AddFrame(int frameNumber, Frame frame)
		{
			// Adding a frame number twice throws, since Dictionary.Add rejects duplicate keys.
			this.frames.Add(frameNumber, frame);
		}
		
		public Frame CurrentFrame {
			// Frames are looked up by key, so keys must run 0 to Count-1 with no gaps; a missing
			// number throws KeyNotFoundException.
			get {return this.frames[currentIndex];}
		}
		
		public int CurrentIndex {
			get { return this.currentIndex;} 
		}
		
		/// <summary>
		/// Goes to the next frame. 
		/// </summary>
		/// <returns>true if the animation ends, false if there are more frames to go</returns>
		public bool NextFrame(Transform transform, Material material)
		{
			this.currentIndex ++;
			// Past the last key the index wraps to 0 without applying frame 0; the caller must
			// restart the sequence to show it again.
			if(this.currentIndex > frames.Count-1)
			{
				this.currentIndex = 0;
				return true;
			}
			
			this.setFrame (transform, material);
			
			return false;
		}

		private void setFrame(Transform transform, Material material)
		{
			this.frames[currentIndex].SetFrame (material);
			// The offset is added after the frame's own position, so a modifier shifts every frame
			// by the same amount.
			Vector3 finalPosition = this.frames[currentIndex].PositionModifier;
			if(this.offsetModifier != null)
				finalPosition += this.offsetModifier.GetSequenceOffset (this);
			transform.localPosition = finalPosition;
			transform.localScale = this.frames[currentIndex].Scale;
		}
	
		public interface OffsetModifier
		{
			Vector3 GetSequenceOffset(Sequence sequence);
		}
		
		public class SimpleOffsetModifier : OffsetModifier
		{
			public Vector3 offset = Vector3.zero;
			public SimpleOffsetModifier(Vector3 offset)
			{
				this.offset = offset;
			}
			
			public Vector3 GetSequenceOffset (Sequence sequence)
			{
				return this.offset;
			}
		}
	}
}
