namespace welralia {
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using Object = UnityEngine.Object;

/// <summary>
/// Most helpers here resolve their argument through _GetTransform, so a GameObject, any Component
/// or a Transform can be passed interchangeably.
/// </summary>
public static class gcTransform {

	/// <summary>
	/// Get a transform instance from a UnityEngine.Object.
	/// Support following types:
	/// 1) UnityEngine.Transform
	/// 1) UnityEngine.GameObject
	/// 2) UnityEngine.Component
	/// </summary>
	/// <param name="p_obj">Source object</param>
	/// <returns>Transform instance</returns>
	private static Transform _GetTransform ( Object p_obj ) {

		if ( p_obj == null )
			return null;
		
		// Transform is itself a Component, so this check only short-cuts the Component branch; any
		// other Object, such as a mesh or material asset, falls through to null.
		if ( p_obj is Transform )
			return p_obj as Transform;

		if ( p_obj is GameObject )
			return ( p_obj as GameObject ).transform;
		
		if ( p_obj is Component )
			return ( p_obj as Component ).transform;

		return null;
	}

	/// <summary>
	/// Captures local position, rotation and scale; a null transform gives null.
	/// </summary>
	public static TransformInfo GetLocalTransformInfo ( this Transform p_t ) {

		if ( p_t == null )
			return null;

		return new TransformInfo ( ) {
			position = p_t.localPosition,
			rotation = p_t.localRotation,
			scale 	 = p_t.localScale
		};
	}

	/// <summary>
	/// Add a child to a parent
	/// </summary>
	/// <param name="p_parent">The parent transform</param>
	/// <param name="p_child">The child transform</param>
	/// <param name="p_active">Active the child</param>
	/// <param name="p_keepLocalTransform">Keep localTransform</param>
	private static void _AddChild ( Transform p_parent, Transform p_child, bool p_active = true, bool p_keepLocalTransform = true ) {

		// A null child or parent leaves everything unchanged, including the child's active state.
		if ( p_child == null )
			return;

		if ( p_parent == null )
			return;

		// Keep local transform
		if ( p_keepLocalTransform ) {

			// get transform info before remove
			TransformInfo t = GetLocalTransformInfo ( p_child );

			// add to new parent
			p_child.parent = p_parent.transform;

			// Apply local transform again
			t.Apply ( p_child );
		} else {
			// Assigning parent keeps the world pose, so Unity rewrites the local values; this
			// branch accepts that, while the branch above captures the local values first and
			// applies them back after reparenting.
			p_child.parent = p_parent.transform;
		}

		// active child
		if ( p_active )
			p_child.gameObject.SetActive ( true );
	}

	/// <summary>
	/// Find a child by name
	/// </summary>
	/// <param name="p_parent">The parent transform</param>
	/// <param name="p_childName">The child name</param>
	/// <returns>the child transform</returns>
	private static Transform _GetChildByName ( Transform p_parent, string p_childName ) {

		if ( string.IsNullOrEmpty ( p_childName ) )
			return null;

		// A dotted name walks one level per segment, e.g. "Body.Arm.Hand" finds Body, then Arm
		// under it, then Hand; a child whose own name contains a dot cannot be reached.
		string[] hierachy = p_childName.Split ( '.' );
		Transform _t = p_parent;
		foreach ( string t_h in hierachy ) {
			_t = _t.FindChild ( t_h );
			// Any missing segment ends the search with null.
			if ( _t == null )
				return null;
		}

		return _t.transform;
	}

	/// <summary>
	/// Get all children of parent.
	/// </summary>
	/// <param name="p_parent">The parent transform</param>
	/// <param name="p_deep">Find children in all hierarchy?</param>
	/// <param name="p_includeMe">Find the parent itself</param>
	/// <returns>the children transform</returns>
	private static Transform[] _GetChildren ( Transform p_parent, bool p_deep = false, bool p_includeMe = false ) {
		
		// A null parent gives an empty array rather than null, so callers can enumerate the result
		// directly.
		if ( p_parent == null )
			return new Transform[] { };

		List<Transform> l_children = new List<Transform> ( );
		if ( p_includeMe )
			l_children.Add ( p_parent );
		
		foreach ( Transform t in p_parent ) {
			if ( p_deep ) {
				// Recursing with includeMe adds each child before its own descendants: for P with
				// children A (holding A1) and B, the deep result is A, A1, B, with P first when
				// p_includeMe is set.
				l_children.AddRange ( _GetChildren ( t, true, true ) );
			} else {
				l_children.Add ( t );
			}
		}
		
		return l_children.ToArray ( );
	}

	/// <summary>
	/// Reset transform data (position = 0; scale = 1; rotation = zero)
	/// </summary>
	/// <param name="p_target">Target transform</param>
	private static void _ResetTransform ( Transform p_target ) {

		if ( p_target == null )
			return;

		// These are local values, so the object lands on its parent's origin and takes the
		// parent's rotation and scale.
		p_target.transform.localPosition = Vector3.zero;
		p_target.transform.localScale = Vector3.one;
		p_target.transform.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// Call destroy.
	/// </summary>
	/// <param name="p_target">The target object need to destroy</param>
	public static void Destroy ( this Object p_target ) {

		// Destroy is deferred to the end of the frame and is not allowed in edit mode, so editor
		// scripts get DestroyImmediate instead.
		if ( Application.isPlaying ) {
			Object.Destroy ( p_target );
		} else {
			Object.DestroyImmediate ( p_target );
		}
	}



	/// <summary>
	/// Calculate bound of a gameObject
	/// </summary>
	/// <param name="go">GameObject need to calculate</param>
	/// <returns>Bound</returns>
	public static Bounds GetBound ( this Object p_go, bool p_deep = false ) {

		if ( p_go == null )
			return default ( Bounds );

		Bounds? full_bs = null;
		// Children are taken with includeMe, so the object's own MeshFilter counts too; filters
		// without a mesh are skipped.
		MeshFilter[] l_mfs = p_go.GetChildren<MeshFilter> ( p_deep, true );
		foreach ( MeshFilter mf in l_mfs.Where ( (p_mf) => p_mf.sharedMesh != null ) ) {
			// Each mesh's local bounds are taken to world space by their eight corners through its
			// transform. Example: size-2 boxes on children at (0,0,0) and (3,0,0), the second scaled
			// 2, give centre (2,0,0), size (6,4,4).
			Bounds l_bs = mf.sharedMesh.bounds;
			Bounds w_bs = new Bounds ( mf.transform.TransformPoint ( l_bs.min ), Vector3.zero );
			for ( int c = 1; c < 8; c++ )
				w_bs.Encapsulate ( new Bounds ( mf.transform.TransformPoint ( new Vector3 ( ( c & 1 ) == 0 ? l_bs.min.x : l_bs.max.x,
					( c & 2 ) == 0 ? l_bs.min.y : l_bs.max.y, ( c & 4 ) == 0 ? l_bs.min.z : l_bs.max.z ) ), Vector3.zero ) );
			if ( full_bs == null ) {
				full_bs = w_bs;
			} else {
				Bounds t_bs = full_bs.Value;
				t_bs.Encapsulate ( w_bs );
				full_bs = t_bs;
			}
		}

		// With no mesh found the result is default Bounds, with centre and size zero.
		return full_bs != null ? full_bs.Value : default ( Bounds );
	}

	/// <summary>
	/// Reset transform of a gameObject (position = 0; scale = 1; rotation = zero)
	/// </summary>
	public static void ResetTransform ( this Object p_c ) {
		_ResetTransform ( _GetTransform ( p_c ) );
	}

	/// <summary>
	/// Active gameobjects on a list
	/// </summary>
	/// <param name="p_list">The target list</param>
	/// <param name="p_active">Active?</param>
	public static void SetActive ( this Object[] p_list, bool p_active ) { 
		// Null entries and Objects without a Transform are skipped.
		foreach ( Object t_o in p_list ) {
			Transform t = _GetTransform ( t_o );
			if ( t != null )
				t.gameObject.SetActive ( p_active );
		}
	}

	/// <summary>
	/// Get all children of parent indicated by type.
	/// </summary>
	/// <param name="p_parent">The parent transform</param>
	/// <param name="p_deep">Find children in all hierarchy?</param>
	/// <param name="p_includeMe">Find the parent itself</param>
	/// <returns>the children transform</returns>
	public static T[] GetChildren<T> ( this Object p_parent, bool p_deep = false, bool p_includeMe = false ) where T : Component { 

		// GetComponent keeps only the first T on each transform; transforms without T are dropped,
		// so the array can be shorter than the child list.
		return (	from Transform p_child in _GetChildren ( _GetTransform ( p_parent ), p_deep, p_includeMe )
					select p_child.GetComponent<T> ( ) 	).ToList ( ).FindAll ( ( T item ) => item != null ).ToArray ( );
	}

	/// <summary>
	/// Indicated whether the game object or its chidren has the type
	/// </summary>
	/// <param name="p_parent">The parent transform</param>
	/// <param name="type">Stringified type</param>
	/// <param name="p_deep">Find children in all hierarchy?</param>
	/// <param name="p_includeMe">Find the parent itself</param>
	/// <returns>If the game object or its chidren has the type -> true; false</returns>
	public static bool HasComponent(this Object p_parent, string type, bool p_deep = false, bool p_includeMe = false) {
		
		Transform t = _GetTransform ( p_parent );
		if ( t == null )
			return false;
		
		// Without p_includeMe the object's own components are ignored.
		if ( p_includeMe ) {
			Component _c = t.GetComponent ( type ); 
			if ( _c != null )
				return true;
		}

		foreach ( Transform c in t ) {
			if ( c == t ) continue;
			// In deep mode a child that has children of its own is searched by recursion that
			// includes that child; leaf children are checked directly.
			if ( p_deep && c.childCount > 0) {
				if ( HasComponent ( c, type, true, true ) )
					return true;
			} else {
				Component _c = c.GetComponent ( type );
				if ( _c != null )
					return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Get Gameobject's hierarchy name
	/// </summary>
	/// <param name="go">Gameobject to check</param>
	/// <returns>string hierarchy from root to leaf</returns>
	public static string hierarchyName ( this GameObject go ) {

		// Builds a path from the scene root, e.g. "Canvas/Panel/Button", the format GetTransform
		// expects.
		var h = go.name;
		var p = go.transform;
		while ( p.parent != null ) {
			p = p.parent;
			h = p.name + "/" + h;
		}
		return h;
	}

	/// <summary>
	/// Get the transform by hierarchy name
	/// </summary>
	/// <param name="hName">hierarchy name</param>
	public static Transform GetTransform ( this string hName, bool validate = false ) {
		
		if ( string.IsNullOrEmpty ( hName ) )
			return null;

		if ( tCache == null )
			tCache = new Dictionary<string, Transform> ( );
		
		// A cached hit is returned at once; with validate it is used only if its current path
		// still equals hName, otherwise the lookup runs again.
		Transform result = tCache.ContainsKey ( hName ) ? tCache [ hName ] : null;
		if ( result != null  ) {
			if ( !validate || result.gameObject.hierarchyName ( ) == hName )
				return result;
		}

		List<string> ps = hName.Split ( '/' ).ToList ( );
		// The first segment is found by GameObject.Find, which only returns active objects and
		// matches by name anywhere in the scene.
		GameObject root = GameObject.Find ( ps [ 0 ] );
		if ( root == null )
			return null;

		ps.RemoveAt ( 0 );
		string sonPath = ps.ToArray ( ).Join ( "/" );
		// A single-segment name returns that object itself; otherwise the rest is resolved as a
		// relative path under it.
		return string.IsNullOrEmpty ( sonPath ) ? root.transform : root.transform.FindChild ( sonPath );
	}
	static Dictionary<string, Transform> tCache;

	/// <summary>
	/// Indicated whether the game object or its chidren has the type
	/// </summary>
	/// <param name="p_parent">The parent transform</param>
	/// <param name="type">Stringified type</param>
	/// <param name="p_deep">Find children in all hierarchy?</param>
	/// <param name="p_includeMe">Find the parent itself</param>
	/// <returns>If the game object or its chidren has the type -> true; false</returns>
	public static bool HasComponent ( this Object p_parent, System.Type type, bool p_deep = false, bool p_includeMe = false ) {

		Transform t = _GetTransform ( p_parent );
		if ( t == null )
			return false;
		
		if ( p_includeMe ) {
			Component _c = t.GetComponent ( type ); 
			if ( _c != null )
				return true;
		}
		
		foreach ( Transform c in t ) {
			// Same rule as the string overload: recursion goes only into children that have
			// children.
			if ( p_deep && c.childCount > 0) {
				if ( HasComponent ( c, type, true, true ) )
					return true;
			} else {
				Component _c = c.GetComponent ( type );
				if ( _c != null )
					return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Get all children of parent.
	/// </summary>
	/// <param name="p_parent">The parent transform</param>
	/// <param name="p_deep">Find children in all hierarchy?</param>
	/// <param name="p_includeMe">Find the parent itself</param>
	/// <returns>the children transform</returns>
	public static GameObject[] GetChildren ( this Object p_parent, bool p_deep = false, bool p_includeMe = false ) { 

		// The object's own GameObject is included only with p_includeMe.
		return _GetChildren ( _GetTransform ( p_parent ), p_deep, p_includeMe ).Select ( ( p_child ) => p_child.gameObject ).ToArray ( );
	}

	/// <summary>
	/// Get child object by name.
	/// </summary>
	/// <param name="p_target">Target transform</param>
	/// <param name="p_childName">Child name (support deep search by add child name to parent)</param>
	/// <returns>child Object. Null if not found</returns>
	public static T GetChildByName<T> ( this Object p_target, string p_childName ) where T : Component {
		
		Transform child = _GetChildByName ( _GetTransform ( p_target ), p_childName );
		if ( child == null )
			return default ( T );
		
		// Null when the child exists but has no T.
		return child.GetComponent<T> ( );
	}

	/// <summary>
	/// Get child GameObject by name.
	/// </summary>
	/// <param name="p_target">Target transform</param>
	/// <param name="p_childName">Child name (support deep search by add child name to parent)</param>
	/// <returns>child Object. Null if not found</returns>
	public static GameObject GetChildByName ( this Object p_target, string p_childName ) {
		
		Transform child = _GetChildByName ( _GetTransform ( p_target ), p_childName );
		if ( child == null )
			return null;
		
		return child.gameObject;
	}

	/// <summary>
	/// Get children object by names.
	/// </summary>
	/// <param name="p_target">Target transform</param>
	/// <param name="p_childNames">List of named child objects (support deep search by add child name to parent)</param>
	/// <returns>children objects. Objects will be null if not found</returns>
	public static T[] GetChildrenByNames<T> ( this Object p_target, params string[] p_childNames ) where T : Component {

		// The result is index-aligned with p_childNames, holding null where a name was not found.
		T[] children = new T[p_childNames.Length];
		for ( int i = 0; i < p_childNames.Length; i ++ )
			children [ i ] = GetChildByName<T> ( p_target, p_childNames [ i ] );
		
		return children;
	}

	/// <summary>
	/// Get children object by names.
	/// </summary>
	/// <param name="p_target">Target transform</param>
	/// <param name="p_childNames">List of named child objects (support deep search by add child name to parent)</param>
	/// <returns>children objects. Objects will be null if not found</returns>
	public static GameObject[] GetChildrenByNames ( this Object p_target, params string[] p_childNames ) {
		
		GameObject[] children = new GameObject[p_childNames.Length];
		for ( int i = 0; i < p_childNames.Length; i ++ )
			children [ i ] = GetChildByName ( p_target, p_childNames [ i ] );
		
		return children;
	}

	/// <summary>
	/// Remove target object from its current parent
	/// </summary>
	/// <param name="p_target">Target transform</param>
	/// <param name="p_autoActive">Auto call target.SetActive (false)</param>
	/// <returns>The removed transform</returns>
	public static Object RemoveInHierachy ( this Object p_target, bool p_autoActive = true ) {

		Transform t = _GetTransform ( p_target );
		// Setting parent to null moves the object to the scene root and keeps its world pose.
		t.parent = null;
		if ( p_autoActive )
			t.gameObject.SetActive ( false );
		// Returns the same object it was given, so calls can be chained.
		return p_target;
	}
	/// <summary>
	/// Remove a child by name from parent and detach it
	/// </summary>
	/// <param name="p_target">Target transform</param>
	/// <param name="p_childName">Child name (support deep search name)</param>
	/// <param name="p_autoActive">Auto call target.SetActive (false)</param>
	/// <returns>The removed transform</returns>
	public static Transform RemoveChildByName ( this Object p_target, string p_childName, bool p_autoActive = true ) {

		Transform child = _GetChildByName ( _GetTransform ( p_target ), p_childName );
		if ( child != null ) {
			RemoveInHierachy ( child, p_autoActive );
		}

		// Null when no child matched; nothing is changed then.
		return child;
	}

	/// <summary>
	/// Add a child to a parent
	/// </summary>
	/// <param name="p_parent">Parent transform</param>
	/// <param name="p_child">The child transform</param>
	/// <param name="p_autoActive">Automatic actived the child</param>
	/// <param name="p_keepLocalTransform">Keep local position, local rotation, local scale</param>
	/// <returns>the child transform</returns>
	public static Object AddChild ( this Object p_parent, Object p_child, bool p_autoActive = true, bool p_keepLocalTransform = true ) {

		// A null parent or child returns null and changes nothing.
		if ( p_child == null )
			return null;
		
		if ( p_parent == null )
			return null;

		_AddChild ( _GetTransform ( p_parent ), _GetTransform ( p_child ), p_autoActive, p_keepLocalTransform );

		// Returns the child, not the parent, so the new child can be used directly.
		return p_child;
	}

	/// <summary>
	/// Add children to a parent
	/// </summary>
	/// <param name="p_parent">Parent transform</param>
	/// <param name="p_autoActive">Active the child</param>
	/// <param name="p_keepLocalTransform">Keep localTransform</param>
	/// <param name="p_children">The child transform</param>
	/// <returns>the children transform</returns>
	public static Object[] AddChildren ( this Object p_parent, bool p_autoActive = true, bool p_keepLocalTransform = true, params Object[] p_children ) {

		// p_children is params and comes after both flags, so callers must pass both flags before
		// listing children.
		if ( p_children == null )
			return null;
		
		if ( p_parent == null )
			return null;

		Transform parent = _GetTransform ( p_parent );
		// Null entries resolve to a null transform and are skipped inside _AddChild.
		foreach ( Object child in p_children )
			_AddChild ( parent, _GetTransform ( child ), p_autoActive, p_keepLocalTransform );

		return p_children;
	} 
}

public static class gcType {
	
	/// <summary>
	/// Check if a type is assignable from another type.
	/// </summary>
	/// <param name="p_from">Type to check</param>
	/// <param name="p_to">reference Type</param>
	/// <returns>TRUE ~ p_from is castable to p_to; FALSE if p_from is not castable to p_to</returns>
	public static bool CanCast ( this System.Type p_from, System.Type p_to ) {

		// -- in normal case, just return assigable result
		if ( p_to.IsAssignableFrom ( p_from ) )
			return true;

		// -- check special case
		bool bPrimitive  = p_from.IsPrimitive; // check if from type is primitive type
		bool bEnum       = p_from.IsEnum; // check if from type is enum
		bool bPrimitive2 = p_to.IsPrimitive;
		bool bEnum2      = p_to.IsEnum;
		// Beyond plain assignability, any primitive or enum counts as castable to any other
		// primitive or enum, with no range check; e.g. double to byte, or an enum to bool, returns
		// true.
		if ( bPrimitive || bEnum ) {
			if ( bPrimitive2 || bEnum2 )
				return true;
		}

		return false;
	}
}
}
