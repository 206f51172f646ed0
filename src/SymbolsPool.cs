/*
 * Pools Symbol GameObjects. Construct pre-instantiates the given number of Symbol prefabs as
 * inactive children of a group object. InstantiateSymbol takes one from the queue, or instantiates
 * a new one when the queue is empty, and resets it. DestroySymbol deactivates an object and
 * returns it to the queue under the group, so Construct must run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using MelriRia;

public class SymbolsPool : MonoBehaviour {
    Queue<GameObject> poolObjects = new Queue<GameObject>();
    GameObject createdObjectsGroup;

	/* Initial construct */
    public void Construct(string resourceRequestTag, int initialPoolSize)
    {
        createdObjectsGroup = new GameObject("PoolObjectsGroup");
        createdObjectsGroup.transform.parent = transform;

        for (int i = 0; i < initialPoolSize; i++)
        {
	        var symbolPrefab = ResourceManager.sharedManager.LoadPrefab ("Symbol", resourceRequestTag);

            GameObject symbolObjectInstance = (GameObject) GameObject.Instantiate (symbolPrefab);
            symbolObjectInstance.transform.parent = createdObjectsGroup.transform;
            symbolObjectInstance.SetActive(false);

            poolObjects.Enqueue(symbolObjectInstance);
        }
    }

	/* Retrieve symbol instance from queue */
    public Symbol InstantiateSymbol(string resourceRequestTag)
    {
		GameObject newObj;

        if (poolObjects.Count == 0)
        {
			var symbolPrefab = ResourceManager.sharedManager.LoadPrefab ("Symbol", resourceRequestTag);
			
			// A new instance is not parented to the group; it moves there only when passed to
			// DestroySymbol.
			newObj = (GameObject) GameObject.Instantiate (symbolPrefab);
        }
        else
        {
            newObj = poolObjects.Dequeue();
            newObj.SetActive(true);
        }

        Symbol symbol = newObj.GetComponent<Symbol>();
        // Clears the size and sprite state left from the previous use.
        symbol.Reset();

        return symbol;
    }

	/* Cache symbol instance.
	*  Hide it and place to the container object. */
    public void DestroySymbol(GameObject symbolObject)
    {
        // The same object passed twice would be queued twice and could be handed to two callers.
        poolObjects.Enqueue(symbolObject);

		symbolObject.SetActive(false);
		symbolObject.transform.parent = createdObjectsGroup.transform;
    }
}
