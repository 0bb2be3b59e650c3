/*
 * Declares a parameterless callback delegate and a size_t struct wrapping one unsigned 32-bit
 * value.
 */
using UnityEngine;
using FFmpeg.AutoGen;

public delegate void PlaybackAsyncCallback();

namespace FFmpeg.AutoGen
{
	public struct size_t
	{ 
		public uint value;
	}; 
}
