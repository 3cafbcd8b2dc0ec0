using System;
using UnityEngine;

/// <summary>
/// The match's entity-component system: entities are GameObjects under entityParent carrying
/// component MonoBehaviours, and systems are MonoBehaviours on systemParent (or on an entity) that
/// gather their nodes in Start and work on them in Update.
/// </summary>
[Serializable]
public class Engine
{
	public GameObject entityParent;
	public GameObject systemParent;

	public Engine()
	{
		entityParent = new GameObject("Entities");
		systemParent = new GameObject("Systems");
	}

	/// <summary>
	/// Makes an empty entity of that name under entityParent.
	/// </summary>
	public virtual GameObject addEntity(string name)
	{
		GameObject entity = new GameObject(name);
		entity.transform.parent = entityParent.transform;
		return entity;
	}

	/// <summary>
	/// Adds a system to systemParent. It is set up by its init, then gathers its nodes in its Start
	/// before its first Update, so entities must be in place by the next frame.
	/// </summary>
	public virtual T addSystem<T>() where T : MonoBehaviour
	{
		return systemParent.AddComponent<T>();
	}

	public virtual MonoBehaviour addSystem(Type systemType)
	{
		return (MonoBehaviour)systemParent.AddComponent(systemType);
	}

	/// <summary>
	/// Destroys every entity and system.
	/// </summary>
	public virtual void dispose()
	{
		if (entityParent != null)
			UnityEngine.Object.Destroy(entityParent);
		if (systemParent != null)
			UnityEngine.Object.Destroy(systemParent);
		entityParent = null;
		systemParent = null;
	}
}
