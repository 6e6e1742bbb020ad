using System.Runtime.CompilerServices;
#if UNITY_5
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif
#endif
#region SimpleJSON
namespace SimpleJSON
{
    public static class JSON
    {
	    public static JSONNode Parse(string aJSON)
	    {
		    return JSONNode.Parse(aJSON);
	    }
    }
}
#endregion SimpleJSON
