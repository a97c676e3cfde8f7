//! Проект ChineseDemo
//! \file Utility.cs
//! \date 26.05.2014
//! \brief универсальные статические функции

using UnityEngine;
using System.Linq;

public class Utility {

	//! поиск дочернего игрового объекта по имени
	public static GameObject FindInChildren(GameObject go, string name) 
	{
		// Includes go itself and skips inactive children; First throws InvalidOperationException
		// when no name matches.
		return go.GetComponentsInChildren<Transform>().Where(x=>x.gameObject.name == name).Select(x => x.gameObject).First();
	}

	//! получить текущую платформу (для вебплеера true)
	public static bool isWebPlayer
	{
		get
		{
			// True only in WebGL builds.
			return Application.platform == RuntimePlatform.WebGLPlayer;
		}
	}
}
