using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The typed commands of the start: each line runs against the scene and returns the text to print.
/// </summary>
public class Commands
{
	public const string Help = "commands: frames N | wait SECONDS | click NAME[#k] | tap | key Escape|T|Y | type NAME TEXT | slide NAME VALUE | show | prefs | quit";

	// The pet's position at the last `show`, to tell how far it moves per frame.
	GameObject lastPet;
	Vector3 lastPetPos;
	int lastPetFrame;
	int frame;

	public string Run(string line)
	{
		var parts = (line ?? "").Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0) return "";
		string arg = parts.Length > 1 ? parts[1] : null, rest = parts.Length > 1 ? string.Join(" ", parts.Skip(1)) : null;
		try
		{
			switch (parts[0])
			{
				case "frames": Frames(int.Parse(arg)); return "";
				case "wait": Frames((int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) * 60)); return "";
				case "click": return Click(rest);
				case "tap":
					EngineHost.Tap(new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
					Frames(1);
					return "";
				case "key":
					EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
					Frames(1);
					return "";
				case "type":
					{
						var field = Find<InputField>(arg);
						if (field == null) return "no active input field named " + arg;
						field.text = parts.Length > 2 ? parts[2] : "";
						return "";
					}
				case "slide":
					{
						var slider = Find<Slider>(arg);
						if (slider == null) return "no active slider named " + arg;
						slider.value = float.Parse(parts[2], CultureInfo.InvariantCulture);
						return "";
					}
				case "show": return Show();
				case "prefs": return string.Join("\n", PlayerPrefs.All.Select(kv => kv.Key + " = " + Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
				case "quit": return "";
				default: return "unknown command '" + parts[0] + "'; " + Help;
			}
		}
		catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is OverflowException || e is NullReferenceException)
		{
			return "bad arguments for '" + parts[0] + "'; " + Help;
		}
	}

	void Frames(int n)
	{
		EngineHost.Frames(n);
		frame += n;
	}

	static T Find<T>(string name) where T : Component =>
		EngineHost.SceneObjects.Where(g => g.name == name && g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

	/// <summary>NAME, or NAME#k for the k-th of several buttons with one name (rows of a list).</summary>
	string Click(string name)
	{
		if (string.IsNullOrEmpty(name)) return Help;
		int index = 1, hash = name.LastIndexOf('#');
		if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index)) name = name.Substring(0, hash);
		var all = EngineHost.SceneObjects.Where(g => g.name == name).Select(g => g.GetComponent<Button>()).Where(b => b != null).ToList();
		if (all.Count == 0) return "no button named " + name;
		var active = all.Where(b => b.gameObject.activeInHierarchy).ToList();
		if (active.Count == 0) return name + " is inactive (its panel is not open)";
		if (index < 1 || index > active.Count) return "there are " + active.Count + " active buttons named " + name;
		var button = active[index - 1];
		string why = Blocked(button);
		if (why != null) return name + " " + why;
		EngineHost.Click(button);
		Frames(1);
		return "";
	}

	static string Blocked(Button b)
	{
		if (!b.enabled) return "is disabled";
		if (!b.interactable) return "is not interactable";
		if (b.image != null && !b.image.raycastTarget) return "does not take clicks now";
		return null;
	}

	string Show()
	{
		var sb = new StringBuilder();
		var main = Main.Instance;
		string state = main != null ? main.GameStatus.ToString() : "(not started)";
		sb.AppendLine("state: " + state + " | score: " + Main.Score + " | gems: " + InitScript.Gem_Count +
			" | mission points: " + InitScript.Mission_Complete + " | user: " + PlayerPrefs.GetString("username") +
			(Time.timeScale == 0 ? " | PAUSED" : ""));
		var m = QuestManager.missions;
		sb.AppendLine("mission: " + (m == null ? "(none)" : m._description + " [id " + m._id + ", " + QuestManager.typeMission + "]"));
		sb.AppendLine("panels: " + string.Join(", ", SceneBuilder.Panels.Where(p => p && p.activeInHierarchy)
			.Select(p => p.name + Pos(p))));
		var live = EngineHost.SceneObjects.Where(g => g.activeInHierarchy).ToList();
		var page = live.Select(g => g.GetComponent<PageControl>()).FirstOrDefault(c => c != null);
		if (page != null) sb.AppendLine("menu page: " + page.currentPage + " (0 to 2)");
		sb.AppendLine("animating: " + string.Join(", ", live.Where(g => g.GetComponent<Animation>() != null && g.GetComponent<Animation>().isPlaying).Select(g => g.name)));
		sb.AppendLine("labels:");
		foreach (var g in live)
		{
			var t = g.GetComponent<Text>();
			var f = g.GetComponent<InputField>();
			if (t != null) sb.AppendLine("  " + Path(g) + ": \"" + t.text.Replace("\n", "\\n") + "\"");
			if (f != null) sb.AppendLine("  " + Path(g) + " (input): \"" + f.text + "\"");
			var s = g.GetComponent<Slider>();
			if (s != null) sb.AppendLine("  " + Path(g) + " (slider): " + s.value.ToString("0.##", CultureInfo.InvariantCulture));
		}
		sb.AppendLine("buttons:");
		var count = new Dictionary<string, int>();
		var names = live.Where(g => g.GetComponent<Button>() != null).GroupBy(g => g.name).ToDictionary(x => x.Key, x => x.Count());
		foreach (var g in live)
		{
			var b = g.GetComponent<Button>();
			if (b == null) continue;
			count[g.name] = count.TryGetValue(g.name, out var k) ? k + 1 : 1;
			string name = names[g.name] > 1 ? g.name + "#" + count[g.name] : g.name;
			string sprite = b.image != null && b.image.sprite != null && b.image.sprite.name != "" ? " [" + b.image.sprite.name + "]" : "";
			sb.AppendLine("  " + name + ": " + (Blocked(b) ?? "clickable") + sprite + Pos(g));
		}
		if (main != null)
		{
			var candy = main._currentCandy;
			var pet = main._currenMonster;
			if (candy != null && candy.activeInHierarchy) sb.AppendLine("candy: " + P(candy.transform.position));
			if (pet != null && pet.activeInHierarchy)
			{
				var box = pet.GetComponent<BoxCollider2D>().bounds;
				string move = "";
				if (pet == lastPet && frame > lastPetFrame)
				{
					float dx = (pet.transform.position.x - lastPetPos.x) / (frame - lastPetFrame);
					move = ", moving " + dx.ToString("+0.00;-0.00", CultureInfo.InvariantCulture) + " per frame";
				}
				sb.AppendLine("pet: " + P(pet.transform.position) + ", width " + box.size.x.ToString("0.0#", CultureInfo.InvariantCulture) + move);
				if (candy != null)
				{
					var body = candy.GetComponent<Rigidbody2D>();
					float speed = body.velocity.y > 0 ? body.velocity.y : 1000 * 4 / 5 * 0.02f / body.mass;
					float gap = box.min.y - candy.GetComponent<BoxCollider2D>().bounds.max.y;
					sb.AppendLine("a shot now reaches the pet's height in " + Math.Max(0, Math.Ceiling(gap / speed * 60)) + " frames; it hits if the pet is then within " +
						((box.size.x + candy.GetComponent<BoxCollider2D>().bounds.size.x) / 2).ToString("0.00", CultureInfo.InvariantCulture) +
						" of x " + candy.transform.position.x.ToString("0.00", CultureInfo.InvariantCulture) +
						" (a perfect within " + (box.size.x * 0.375f).ToString("0.00", CultureInfo.InvariantCulture) + ")");
				}
				lastPet = pet; lastPetPos = pet.transform.position; lastPetFrame = frame;
			}
		}
		return sb.ToString().TrimEnd();
	}

	static string Path(GameObject g) => g.transform.parent != null ? g.transform.parent.name + "/" + g.name : g.name;

	static string Pos(GameObject g)
	{
		var p = g.transform.localPosition;
		return p.x == 0 && p.y == 0 ? "" : " @(" + p.x.ToString("0", CultureInfo.InvariantCulture) + "," + p.y.ToString("0", CultureInfo.InvariantCulture) + ")";
	}

	static string P(Vector3 v) => "(" + v.x.ToString("0.00", CultureInfo.InvariantCulture) + ", " + v.y.ToString("0.00", CultureInfo.InvariantCulture) + ")";
}
