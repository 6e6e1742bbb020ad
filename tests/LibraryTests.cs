/*
 * Unit tests that call the game's library types directly rather than through a built scene. They
 * cover colour conversion between RGB and HSL, keyframe tangent modes and linear tangents, Spine
 * slot and attachment lookups, the object pool, camera follow and reset, button press scaling,
 * star fading, trail sorting, and the JSON parser. Tests that touch scene objects first call
 * Harness.Fresh to start empty, then use EngineHost.StartScene and EngineHost.Frame or Frames to
 * run the engine's start and update ticks. Values are therefore read only after the frames that
 * produce them.
 */
using System;
using CurveExtended;
using SimpleJSON;
using UnitySpineImporter;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 26 to 33: the parts other scripts call, called directly.</summary>
public class LibraryTests
{
	/// <summary>
	/// An absolute tolerance of 1e-4 is used for every float check, and the message carries both
	/// values so a failure shows how far off the result was.
	/// </summary>
	static void Near(float expected, float actual) => Assert.True(Math.Abs(expected - actual) < 1e-4f, "expected " + expected + ", got " + actual);

	[Fact]
	public void BGColorGoesToHslAndBackKeepingAlpha()
	{
		// Pure red with alpha 0.25 converts implicitly: the largest channel is 1 and the smallest
		// is 0, so lightness is (1+0)/2 = 0.5, saturation is full and hue is 0, while alpha passes
		// through unchanged.
		BGColor red = new Color(1, 0, 0, 0.25f);
		Near(0, red.h); Near(1, red.s); Near(0.5f, red.l); Near(0.25f, red.a);
		Color back = red;
		Near(1, back.r); Near(0, back.g); Near(0, back.b); Near(0.25f, back.a);

		// Green and blue maxima, a light colour (l > 0.5) and a grey each take their own branch.
		foreach (var c in new[] { new Color(0.2f, 0.6f, 0.4f, 1), new Color(0.3f, 0.1f, 0.9f, 0.5f), new Color(0.9f, 0.8f, 0.95f, 1), new Color(0.4f, 0.4f, 0.4f, 0.7f) })
		{
			// Each colour goes from RGB to HSL and back, and the round trip must reproduce every
			// channel, alpha included, within tolerance.
			Color round = new BGColor(c);
			Near(c.r, round.r); Near(c.g, round.g); Near(c.b, round.b); Near(c.a, round.a);
		}
		// Pure green has its maximum in the green channel, so its hue on the 0 to 1 scale is one
		// third of the circle.
		Near(1f / 3, new BGColor(new Color(0, 1, 0)).h);
		// A grey has equal channels, so the range between the largest and smallest is 0 and
		// saturation comes out as 0.
		Near(0, new BGColor(new Color(0.4f, 0.4f, 0.4f)).s);
	}

	[Fact]
	public void KeyframeStoresTangentModesAndCurveGetsLinearTangents()
	{
		// GetNew stores separate in and out modes. Stepped on the out side makes the key broken
		// and sets its out tangent to positive infinity, which holds the value flat until the next
		// key, while the in tangent stays 0.
		Keyframe k = KeyframeUtil.GetNew(1, 2, TangentMode.Linear, TangentMode.Stepped);
		Assert.Equal(TangentMode.Linear, KeyframeUtil.GetKeyTangentMode(k, 0));
		Assert.Equal(TangentMode.Stepped, KeyframeUtil.GetKeyTangentMode(k, 1));
		Assert.True(KeyframeUtil.isKeyBroken(k));
		Assert.True(float.IsPositiveInfinity(k.outTangent));
		Assert.Equal(0f, k.inTangent);

		// Three Linear keys sit at (0,0), (1,2) and (3,3); a plain Keyframe with both tangents 7
		// and no Linear mode follows them.
		var curve = new AnimationCurve(KeyframeUtil.GetNew(0, 0, TangentMode.Linear), KeyframeUtil.GetNew(1, 2, TangentMode.Linear),
			KeyframeUtil.GetNew(3, 3, TangentMode.Linear), new Keyframe(4, 0, 7, 7));
		// Each Linear key's tangents become the slope of the straight line to its neighbour:
		// (2-0)/(1-0) = 2 between keys 0 and 1, (3-2)/(3-1) = 0.5 between keys 1 and 2, and
		// (0-3)/(4-3) = -3 from key 2 to the plain key.
		curve.UpdateAllLinearTangents();
		Assert.Equal(0f, curve[0].inTangent);   // first key keeps its in tangent
		Near(2, curve[0].outTangent);
		Near(2, curve[1].inTangent);
		Near(0.5f, curve[1].outTangent);
		Near(0.5f, curve[2].inTangent);
		Near(-3, curve[2].outTangent);
		Assert.Equal(7f, curve[3].inTangent);   // an editable key is left alone
		// With straight tangents the curve is linear between keys, so halfway from (0,0) to (1,2)
		// evaluates to 1.
		Near(1, curve.Evaluate(0.5f));
		// Rewriting the tangents keeps the stored tangent mode.
		Assert.Equal(TangentMode.Linear, KeyframeUtil.GetKeyTangentMode(curve[1], 1));
	}

	[Fact]
	public void SpineLookupsFindAttachmentsSlotsAndSprites()
	{
		// Starting from an empty scene means the objects created here are the only ones present.
		Harness.Fresh();
		GameObject eyes = new GameObject("eyes"), mouth = new GameObject("mouth");
		// The lookup has two levels, slot name and then attachment name. A missing slot or
		// attachment gives null rather than an exception, while adding the same pair twice throws
		// ArgumentException.
		var bySlot = new AttachmentGOByNameBySlot();
		bySlot.add("head", "eyes", eyes);
		bySlot.add("head", "mouth", mouth);
		Assert.Same(mouth, bySlot.tryGetValue("head", "mouth"));
		Assert.Same(eyes, bySlot.tryGetValue("head", "eyes"));
		Assert.Null(bySlot.tryGetValue("head", "nose"));
		Assert.Null(bySlot.tryGetValue("tail", "eyes"));
		Assert.Throws<ArgumentException>(() => bySlot.add("head", "eyes", mouth));

		// SkinSlot's string indexer finds an attachment by its name, and containsAttachment
		// reports whether that name exists in the array.
		var a = new SkinSlotAttachment { name = "open" };
		var b = new SkinSlotAttachment { name = "closed" };
		var slot = new SkinSlot { name = "mouth", attachments = new[] { a, b } };
		Assert.Same(b, slot["closed"]);
		Assert.True(slot.containsAttachment("open"));
		Assert.False(slot.containsAttachment("smile"));

		// spriteByName is keyed by each renderer's GameObject name, so two differently named
		// sprites give two entries.
		var go = new SkinSlotGO { innerSprites = new[] { new GameObject("left", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>(), new GameObject("right", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>() } };
		Assert.Same(go.innerSprites[1], go.spriteByName["right"]);
		Assert.Equal(2, go.spriteByName.Count);
	}

	[Fact]
	public void PoolGivesFirstInactiveCopyOrNull()
	{
		Harness.Fresh();
		// The pooled prefab is marked as an asset so it is not itself a scene object. StartScene
		// and one Frame then let the pool build its three inactive copies.
		var pool = new GameObject("Pool", typeof(PoolingObjects)).GetComponent<PoolingObjects>();
		pool.pooledObject = EngineHost.MarkAsset(new GameObject("Spark"));
		pool.pooledAmount = 3;
		EngineHost.StartScene();
		EngineHost.Frame();

		// getPooledObj returns the first inactive copy without activating it, so asking again
		// before SetActive gives the same object. When all three copies are active it returns
		// null, and deactivating one makes it available again.
		var first = pool.getPooledObj();
		Assert.NotNull(first);
		Assert.False(first.activeSelf);
		Assert.Same(first, pool.getPooledObj());   // still inactive: the same one again
		first.SetActive(true);
		var second = pool.getPooledObj();
		Assert.NotSame(first, second);
		second.SetActive(true);
		pool.getPooledObj().SetActive(true);
		Assert.Null(pool.getPooledObj());
		first.SetActive(false);
		Assert.Same(first, pool.getPooledObj());
	}

	[Fact]
	public void CameraFollowsCandyUpAndBack()
	{
		Harness.Fresh();
		// CameraMove also exposes a static Instance, which is used below for ResetCamera.
		var cam = new GameObject("Cam", typeof(CameraMove));
		EngineHost.StartScene();
		// The follow raises the camera to y = 1 over time: after 15 frames it is between 0.3 and
		// 0.9, and after 35 frames it has settled at 1.
		cam.GetComponent<CameraMove>().FollowCandy();
		EngineHost.Frames(15);
		float half = cam.transform.localPosition.y;
		Assert.InRange(half, 0.3f, 0.9f);
		EngineHost.Frames(20);
		Near(1, cam.transform.localPosition.y);

		// The reset returns the camera to 0 faster than the climb: it is partway down after 3
		// frames and at 0 after 8.
		CameraMove.Instance.ResetCamera();
		EngineHost.Frames(3);
		Assert.InRange(cam.transform.localPosition.y, 0.1f, 0.9f);
		EngineHost.Frames(5);
		Near(0, cam.transform.localPosition.y);
	}

	[Fact]
	public void PressedButtonShrinksAndComesBack()
	{
		Harness.NewGame();
		var button = System.Linq.Enumerable.First(EngineHost.SceneObjects, g => g.name == "ShopBtn");
		// The scale starts at 2,2,1 to show that a press multiplies the current scale by 0.9 on
		// every axis (2 to 1.8, 1 to 0.9) rather than setting a fixed size. Release restores the
		// original values.
		button.transform.localScale = new Vector3(2, 2, 1);
		var trigger = button.GetComponent<EventTriggerButtonClick>();
		var data = new PointerEventData(EventSystem.current);
		trigger.OnPointerDown(data);
		Near(1.8f, button.transform.localScale.x);
		Near(0.9f, button.transform.localScale.z);
		trigger.OnPointerUp(data);
		Near(2, button.transform.localScale.x);
		Near(1, button.transform.localScale.z);
	}

	[Fact]
	public void StarsFadeInAndOutForEverAndTrailSitsBehind()
	{
		Harness.Fresh();
		// StarEffect animates the Image alpha. The loop counts a dip each time alpha falls below
		// 0.5 and later climbs above 0.9.
		var star = new GameObject("Star", typeof(Image), typeof(StarEffect));
		var trail = new GameObject("Trail", typeof(TrailRenderer), typeof(TrailRenderSorting));
		trail.GetComponent<TrailRenderer>().sortingLayerName = "Front";
		EngineHost.StartScene();
		int dips = 0;
		bool low = false;
		float min = 1;
		// Over 300 frames there must be at least three full dips, with the lowest alpha between
		// 0.09 and 0.42, so the fade repeats instead of running once.
		for (int i = 0; i < 300; i++)
		{
			EngineHost.Frame();
			float a = star.GetComponent<Image>().color.a;
			min = Math.Min(min, a);
			if (a < 0.5f) low = true;
			else if (a > 0.9f && low) { dips++; low = false; }
		}
		Assert.InRange(min, 0.09f, 0.42f);
		Assert.True(dips >= 3, "the star came back only " + dips + " times");

		// TrailRenderSorting overrides the layer set before the scene started, putting the trail
		// on the Default layer at order -1 so it draws behind objects at order 0 there.
		Assert.Equal(-1, trail.GetComponent<TrailRenderer>().sortingOrder);
		Assert.Equal("Default", trail.GetComponent<TrailRenderer>().sortingLayerName);
	}

	[Fact]
	public void JsonParsesObjectsArraysStringsNumbersAndBooleans()
	{
		// The input mixes escaped quotes, a unicode escape, a newline escape, a number written as
		// a string, true, null, false and a number with an exponent.
		var node = JSON.Parse("{ \"data\": [ {\"stt\": 1, \"name\": \"A \\\"b\\\" \\u00e9\\n\", \"score\": \"12\", \"me\": true}, null, false ], \"n\": -2.5e1 }");
		var rows = node["data"];
		Assert.Equal(3, rows.Count);
		Assert.Equal(3, rows.AsArray.Count);
		// Real numbers and numeric strings both read through AsInt, and -2.5e1 parses as -25.
		Assert.Equal(1, rows[0]["stt"].AsInt);
		Assert.Equal("A \"b\" é\n", rows[0]["name"].Value);
		Assert.Equal(12, rows[0]["score"].AsInt);
		Assert.True(rows[0]["me"].AsBool);
		Assert.Equal("true", rows[0]["me"].Value);
		// A JSON null reads as an empty Value, while booleans keep their literal text.
		Assert.Equal("", rows[1].Value);
		Assert.False(rows[2].AsBool);
		Assert.Equal("false", rows[2].Value);
		Assert.Equal(-25, node["n"].AsInt);
		// Childs yields the object's values, which are sorted ordinally so the check does not
		// depend on key order.
		Assert.Equal(4, rows[0].Count);
		Assert.Equal(new[] { "1", "12", "A \"b\" é\n", "true" }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OrderBy(System.Linq.Enumerable.Select(rows[0].Childs, c => c.Value), v => v, StringComparer.Ordinal)));
	}
}
