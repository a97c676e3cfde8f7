/*
 * Class attribute naming the Resources prefab a singleton loads and whether that object is kept
 * across scene loads; the one-argument form is not persistent.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Class, Inherited = true)]
public class SLPrefabAttribute : Attribute {

	public readonly string Name;
	public readonly bool Persistent;

	public SLPrefabAttribute(string name, bool persistent)
	{
		Name = name;
		Persistent = persistent;
	}

	public SLPrefabAttribute(string name)
	{
		Name = name;
		Persistent = false;
	}

}
