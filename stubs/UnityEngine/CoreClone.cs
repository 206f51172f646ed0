// Stand-in for Unity's Instantiate (Unity 4.x): copies a GameObject tree with its components and serialized field values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public static partial class EngineHost {
		const BindingFlags DeclaredFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// References to objects inside the copied tree point at the copies; the root is named "<name>(Clone)" and sits at the
		// scene root. All Awakes of the copy run, then all OnEnables. A component's copy is its object's copy's component.
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
			if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source is null) {
				Object asset = original.CloneAsset();
				asset.name = original.name + "(Clone)";
				return asset;
			}
			var map = new Dictionary<Object, Object>();
			GameObject root = CopyTree(source, null, map);
			root.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			root.prefabFlag = false;
			Sync(root);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, GameObject parent, Dictionary<Object, Object> map) {
			var go = new GameObject(source.name);
			go.tag = source.tag;
			go.activeFlag = source.activeFlag;
			if (parent is null) go.prefabFlag = true; // kept out of the scene until the whole copy is built
			else go.transform.SetParentRaw(parent.transform);
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components) {
				if (c is Transform) continue;
				Component copy = go.Attach(c.GetType());
				if (c is Behaviour b) ((Behaviour)copy).enabledFlag = b.enabledFlag;
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children) CopyTree(child.gameObject, go, map);
			return go;
		}

		// Game scripts: public and [SerializeField] fields of serializable types (Unity's rules). Stand-in components
		// (this assembly) keep their state in any field, so all of their fields are copied. Events/delegates never are.
		static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map) {
			for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				bool standIn = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(DeclaredFields)) {
					if (standIn ? Skipped(f) : !Serialized(f)) continue;
					f.SetValue(copy, CopyValue(f.GetValue(source), map, 0));
				}
			}
		}

		static bool Skipped(FieldInfo f) {
			return f.IsInitOnly || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsDefined(typeof(NonSerializedAttribute));
		}

		static bool Serialized(FieldInfo f) {
			return !Skipped(f) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && SerializableType(f.FieldType);
		}

		static bool SerializableType(Type t) {
			if (t.IsArray) return t.GetArrayRank() == 1 && SerializableElement(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableElement(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.Assembly == typeof(Object).Assembly && t.IsValueType) return true;
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType && t.Assembly != typeof(object).Assembly;
		}

		static bool SerializableElement(Type t) {
			return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && SerializableType(t);
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth) {
			// A null field stays null in the copy. Unity's serializer turns a null array, List or
			// [Serializable] class field into an empty or newly created one.
			if (value is null) return null;
			if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
			Type t = value.GetType();
			if (t.IsValueType || value is string) return value;
			if (value is Array array) {
				Array result = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) result.SetValue(CopyValue(array.GetValue(i), map, depth), i);
				return result;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var result = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) result.Add(CopyValue(item, map, depth));
				return result;
			}
			// Past depth 7 the copy shares the original object instead of getting its own. Unity
			// serializes such classes by value and stops at its depth limit rather than sharing
			// them.
			if (depth < 7 && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly) {
				object result = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
				for (Type level = t; level != null && level != typeof(object); level = level.BaseType)
					foreach (FieldInfo f in level.GetFields(DeclaredFields))
						if (Serialized(f)) f.SetValue(result, CopyValue(f.GetValue(value), map, depth + 1));
				return result;
			}
			return value;
		}
	}
}
