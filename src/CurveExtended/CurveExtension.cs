/*
 * Recomputes AnimationCurve key tangents from each key's tangent modes, and builds keyframes with
 * chosen modes by reading and writing the non-public m_TangentMode field of Keyframe through
 * reflection. That field packs a broken flag in bit 0, the left mode in bits 1–2 and the right
 * mode in bits 3–4. The curve methods read these modes through KeyframeUtil, compute slopes from
 * neighbouring keys and write them back with MoveKey.
 */
using UnityEngine;
using System;
using System.Reflection;

namespace CurveExtended
{
	public static class CurveExtension 
	{

		/// <summary>
		/// Updates all Linear Tangents in the curve.
		/// </summary>
		public static void UpdateAllLinearTangents( this AnimationCurve curve )
		{
			for( int i=0; i<curve.keys.Length; i++ )
			{
				UpdateTangentsFromMode( curve, i );
			}
		}
		
		/// <summary>
		/// Updates the linear tangent values on the index'ed keyframe depending in its neibors in the curve.
		/// </summary>
		public static void UpdateTangentsFromMode( AnimationCurve curve, int index )
		{
			if( index < 0 || index >= curve.length )
				return;
			
			// Keyframe is a struct, so key is a copy and changes reach the curve only through
			// MoveKey; the second MoveKey carries both tangents because key already holds the new
			// inTangent.
			Keyframe key = curve[index];
			if( KeyframeUtil.GetKeyTangentMode( key, 0 ) == TangentMode.Linear && index >= 1 )
			{
				// The in-tangent is the slope to the previous key: a key at (2, 4) after one at
				// (0, 0) gets (4 - 0) / (2 - 0) = 2.
				key.inTangent = CalculateLinearTangent( curve, index, index-1 );
				curve.MoveKey( index, key );
			}
			if( KeyframeUtil.GetKeyTangentMode( key, 1 ) == TangentMode.Linear && index+1 < curve.length )
			{
				key.outTangent = CalculateLinearTangent( curve, index, index+1 );
				curve.MoveKey( index, key );
			}
			// Modes are read from the local copy, which the tangent writes above leave unchanged;
			// smoothing is applied with a weight of 0.
			if( KeyframeUtil.GetKeyTangentMode( key, 0 ) == TangentMode.Smooth || KeyframeUtil.GetKeyTangentMode( key, 1 ) == TangentMode.Smooth )
				
				curve.SmoothTangents( index, 0f );
		}
		
		// Calculate the linear tangent for a key in relation to another keyframes position 
		public static float CalculateLinearTangent( AnimationCurve curve, int index, int toIndex )
		{
			// The arithmetic is done in double and narrowed to float, and the result is the same
			// whichever key is passed first, since numerator and denominator both change sign.
			return (float)(((double)curve[index].value-curve[toIndex].value)/((double)curve[index].time-curve[toIndex].time));
		}
		
	}

	public class KeyframeUtil
	{

		public static Keyframe GetNew( float time, float value, TangentMode leftAndRight )
		{

			return GetNew( time, value, leftAndRight, leftAndRight );
	
		}
		
		public static Keyframe GetNew( float time, float value, TangentMode left, TangentMode right )
		{
			// The Keyframe is boxed so that reflection's SetValue writes into this one box;
			// passing the struct itself would change only a temporary copy. Unboxing afterwards
			// yields the modified key.
			object k = new Keyframe( time, value );
			
			SetKeyBroken( k, true );
			SetKeyTangentMode( k, 0, left );
			SetKeyTangentMode( k, 1, right );

			Keyframe key = (Keyframe)k;

			// Stepped sides get an infinite tangent in addition to their mode bits.
			if( left == TangentMode.Stepped )
			   key.inTangent = Mathf.Infinity;
			if ( right == TangentMode.Stepped )
				key.outTangent = Mathf.Infinity;

			return key;
		}
		
		// `leftRight` being 0 = left, 1 = right
		public static void SetKeyTangentMode( object keyframe, int leftRight, TangentMode mode )
		{
			Type t = typeof(Keyframe);
			FieldInfo f = t.GetField( "m_TangentMode", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance );
			int val = (int)f.GetValue( keyframe );
			if( leftRight == 0 )
			{
				// Mask 6 clears bits 1–2 before the left mode is shifted in, and mask 24 below
				// does the same for bits 3–4; for example val 25 (binary 11001) with right mode 1
				// becomes (25 & ~24) | 8 = 9.
				val &= ~6;
				val |= ( (int)mode << 1 );
			}
			else
			{
				val &= ~24;
				val |= ( (int)mode << 3 );
			}
			f.SetValue( keyframe, val );
			if( GetKeyTangentMode( val, leftRight ) != mode )
				Debug.Log( "bug" );
		}
		public static TangentMode GetKeyTangentMode( int tangentMode, int leftRight )
		{
			if( leftRight == 0 )
				return (TangentMode)( ( tangentMode & 6 ) >> 1 );
			else
				return (TangentMode)( ( tangentMode & 24 ) >> 3 );
		}
		public static TangentMode GetKeyTangentMode( Keyframe keyframe, int leftRight )
		{
			Type t = typeof(Keyframe);
			FieldInfo f = t.GetField( "m_TangentMode", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance );
			int val = (int)f.GetValue( keyframe );
			if( leftRight == 0 )
				return (TangentMode)( ( val & 6 ) >> 1 );
			else
				return (TangentMode)( ( val & 24 ) >> 3 );
		}

		public static void SetKeyBroken( object keyframe, bool broken )
		{
			Type t = typeof(Keyframe);
			FieldInfo f = t.GetField( "m_TangentMode", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance );
			int val = (int)f.GetValue( keyframe );
			
			if( broken )
				val |= 1;
			else
				val &= ~1;
			
			f.SetValue( keyframe, val );
		}
		
		public static bool isKeyBroken( object keyframe )
		{
			Type t = typeof(Keyframe);
			FieldInfo f = t.GetField( "m_TangentMode", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance );
			int val = (int)f.GetValue( keyframe );
			
			// Only bit 0 is tested, the same bit SetKeyBroken sets or clears.
			return (val & 1) == 0 ? false : true;
		}
	}}
