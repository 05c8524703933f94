/*
 * Serializable record of one atlas frame: its texture, rects, material, atlas size and rotation
 * flag.
 */
using UnityEngine;
using System;

namespace DragonBone
{
	[Serializable]
	public class TextureFrame
	{
		public string		name;
		public Texture		texture;
		public Rect			rect;
		public Rect			frameSize;
		public Material		material;

		// 포함된 atlas의 텍스쳐 크기
		public Vector2		atlasTextureSize;

		// 이미지 90도 회전 여부
		public bool			isRotated;
		
		public Vector3		frameOffset
		{
			get
			{
				Vector3 offset = Vector3.zero;
				// For example, a rect width of 100, a frameSize width of 120 and an x of -10 give
				// (100 - 120) * 0.5 + 10 = 0.
				offset.x = (rect.width - frameSize.width) * 0.5f - frameSize.x;
				offset.y = (frameSize.height - rect.height) * 0.5f + frameSize.y;
				return offset;
			}
		}
	}
}
