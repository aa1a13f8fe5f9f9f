// Stand-in for the Unity engine (namespace UnityEngine), which cannot be had here: game objects,
// components and behaviours with only the members the game's scripts call, and Scene.RunFrame,
// one frame of the engine's loop for whoever plays the engine's part.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class HideInInspector : Attribute
	{
	}

	public class ExecuteInEditMode : Attribute
	{
	}

	public static class Time
	{
		public static float time { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);

		public static void LogError(object message) => Console.Error.WriteLine(message);
	}

	public static class Scene
	{
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

		// Start once for each behaviour that has not started, then Update for every behaviour.
		public static void RunFrame()
		{
			foreach (MonoBehaviour behaviour in Scene.behaviours.ToArray())
			{
				if (!behaviour.started)
				{
					behaviour.started = true;
					behaviour.Call("Start");
				}
			}
			foreach (MonoBehaviour behaviour in Scene.behaviours.ToArray())
			{
				behaviour.Call("Update");
			}
			Time.time += 0.02f;
		}

		// Unloads every object, as loading a new scene does.
		public static void Clear()
		{
			Scene.behaviours.Clear();
			Time.time = 0f;
		}
	}

	public class GameObject
	{
		public string name;

		public Transform transform;

		private List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			this.transform = this.AddComponent<Transform>();
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)this.components.Find((Component component) => component is T);
		}

		// Awake runs at once, as the engine does for an active object.
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			this.components.Add(component);
			if (component is MonoBehaviour behaviour)
			{
				Scene.behaviours.Add(behaviour);
				behaviour.Call("Awake");
			}
			return component;
		}
	}

	public class Component
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform => this.gameObject.transform;

		public T GetComponent<T>() where T : Component => this.gameObject.GetComponent<T>();
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		internal void Call(string message)
		{
			this.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
		}
	}

	// No parent hierarchy: local and world rotation are the same.
	public class Transform : Component
	{
		public Vector3 position;

		public Quaternion rotation = Quaternion.identity;

		public Vector3 localScale = new Vector3(1f, 1f, 1f);

		public Quaternion localRotation
		{
			get => this.rotation;
			set => this.rotation = value;
		}

		public Vector3 up => this.rotation * Vector3.up;

		public Vector3 forward => this.rotation * Vector3.forward;

		public Vector3 right => this.rotation * Vector3.right;

		public Matrix4x4 localToWorldMatrix => Matrix4x4.TRS(this.position, this.rotation, this.localScale);

		public Matrix4x4 worldToLocalMatrix => this.localToWorldMatrix.inverse;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class Mesh
	{
		public Vector3[] vertices;

		public Vector2[] uv;

		public int[] triangles;

		// Nothing reads normals or bounds.
		public void RecalculateNormals()
		{
		}

		public void RecalculateBounds()
		{
		}
	}
}
