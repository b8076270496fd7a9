/*
 * Lazily creates one shared instance of T per type on the first Instance call and returns that
 * same object until Release clears it; the next call after Release builds a new one.
 */
using System;
using UnityEngine;

public class Singleton<T> where T : class, new()
{
	static T _instance = null;

	/**
     * 获取单例
     */
	public static T Instance()
	{
		if (Singleton<T>._instance == null)
		{
			// Uses T's parameterless constructor, which the new() constraint requires.
			Singleton<T>._instance = Activator.CreateInstance<T>();
			if (Singleton<T>._instance == null)
			{
				Debug.LogError((object)("Failed to create the instance of " + typeof(T) + " as singleton!"));
			}
		}
		
		return Singleton<T>._instance;
	}

	/**
     * 释放资源
     */
	public static void Release()
	{
		if (Singleton<T>._instance != null)
		{
			Singleton<T>._instance = default(T);
		}
	}
}
