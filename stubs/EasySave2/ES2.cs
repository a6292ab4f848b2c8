// Stand-in for Easy Save 2: tagged values ("file&tag=name") in binary files under Application.persistentDataPath; user types (ES2Type subclasses) found by reflection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class ES2
{
	static Dictionary<Type, ES2Type> userTypes = new Dictionary<Type, ES2Type>();

	static string FileOf(string path) => Path.Combine(Application.persistentDataPath, path.Split('&')[0]);
	static string TagOf(string path) { int i = path.IndexOf("&tag="); return i < 0 ? null : path.Substring(i + 5); }

	static Dictionary<string, byte[]> ReadFile(string file)
	{
		var d = new Dictionary<string, byte[]>();
		if (!File.Exists(file)) return d;
		using var r = new BinaryReader(File.OpenRead(file));
		for (int n = r.ReadInt32(); n > 0; n--) d[r.ReadString()] = r.ReadBytes(r.ReadInt32());
		return d;
	}

	static void WriteFile(string file, Dictionary<string, byte[]> d)
	{
		using var w = new BinaryWriter(File.Create(file));
		w.Write(d.Count);
		foreach (var e in d) { w.Write(e.Key); w.Write(e.Value.Length); w.Write(e.Value); }
	}

	static void Put(string path, object value, Type t)
	{
		var ms = new MemoryStream();
		new ES2Writer(new BinaryWriter(ms)).Put(value, t);
		var d = ReadFile(FileOf(path));
		d[TagOf(path)] = ms.ToArray();
		WriteFile(FileOf(path), d);
	}

	static object Get(string path, Type t) => new ES2Reader(new BinaryReader(new MemoryStream(ReadFile(FileOf(path))[TagOf(path)]))).Get(t);

	public static void Save<T>(T param, string path) => Put(path, param, typeof(T));
	public static void Save<T>(T[] param, string path) => Put(path, param, typeof(T[]));
	public static T Load<T>(string path) => (T)Get(path, typeof(T));
	public static T[] LoadArray<T>(string path) => (T[])Get(path, typeof(T[]));
	public static bool Exists(string path) => TagOf(path) == null ? File.Exists(FileOf(path)) : ReadFile(FileOf(path)).ContainsKey(TagOf(path));

	public static void Delete(string path)
	{
		if (TagOf(path) == null) { File.Delete(FileOf(path)); return; }
		var d = ReadFile(FileOf(path));
		d.Remove(TagOf(path));
		WriteFile(FileOf(path), d);
	}

	internal static ES2Type UserType(Type t)
	{
		if (!userTypes.ContainsKey(t))
			foreach (var x in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(n => n.Name == "Stubs")).SelectMany(a => a.GetTypes()))
				if (x.IsSubclassOf(typeof(ES2Type)) && !x.IsAbstract) { var u = (ES2Type)Activator.CreateInstance(x); userTypes[u.type] = u; }
		return userTypes[t];
	}
}

public abstract class ES2Type
{
	public Type type;
	public ES2Type(Type type) { this.type = type; }
	public abstract void Write(object data, ES2Writer writer);
	public abstract object Read(ES2Reader reader);
	public virtual void Read(ES2Reader reader, object c) { }
}

public class ES2Writer
{
	readonly BinaryWriter w;
	internal ES2Writer(BinaryWriter w) { this.w = w; }

	internal void Put(object v, Type t)
	{
		// Only int, float, bool, string, Vector3, arrays and ES2Type subclasses are handled. Easy
		// Save 2 also saves types such as lists and dictionaries, which here fail in UserType.
		if (t == typeof(int)) w.Write((int)v);
		else if (t == typeof(float)) w.Write((float)v);
		else if (t == typeof(bool)) w.Write((bool)v);
		else if (t == typeof(string)) w.Write((string)v);
		else if (t == typeof(Vector3)) { var p = (Vector3)v; w.Write(p.x); w.Write(p.y); w.Write(p.z); }
		else if (t.IsArray) { var a = (Array)v; w.Write(a.Length); foreach (var e in a) Put(e, t.GetElementType()); }
		else ES2.UserType(t).Write(v, this);
	}

	public void Write(int param) => Put(param, typeof(int));
	public void Write(bool param) => Put(param, typeof(bool));
	public void Write(Vector3 param) => Put(param, typeof(Vector3));
}

public class ES2Reader
{
	readonly BinaryReader r;
	internal ES2Reader(BinaryReader r) { this.r = r; }

	internal object Get(Type t)
	{
		if (t == typeof(int)) return r.ReadInt32();
		if (t == typeof(float)) return r.ReadSingle();
		if (t == typeof(bool)) return r.ReadBoolean();
		if (t == typeof(string)) return r.ReadString();
		if (t == typeof(Vector3)) return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
		if (t.IsArray)
		{
			var a = Array.CreateInstance(t.GetElementType(), r.ReadInt32());
			for (int i = 0; i < a.Length; i++) a.SetValue(Get(t.GetElementType()), i);
			return a;
		}
		return ES2.UserType(t).Read(this);
	}

	public T Read<T>() => (T)Get(typeof(T));
}
