/*
 * Recycles symbol objects so reels do not create and destroy them on every spin. Construct must be
 * called first: it makes the hidden container and prewarms the queue. InstantiateSymbol takes an
 * object from the queue or makes a new one, and always calls Reset on its Symbol. DestroySymbol
 * deactivates the object and puts it back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SymbolsPool : MonoBehaviour
{
    GameObject inactiveObjectsContainer;
    Queue<GameObject> pool = new Queue<GameObject>();

    public void Construct(string resourceRequestTag, int initialPoolSize)
    {
        inactiveObjectsContainer = new GameObject("InactiveSymbolObjectsContainer");
        inactiveObjectsContainer.transform.parent = transform;

        GameObject resource = ResourceManager.sharedManager.LoadPrefab("symbol_pool_object", resourceRequestTag);
        for (int i = 0; i < initialPoolSize; i++)
        {
            GameObject obj = Instantiate(resource);
            obj.transform.parent = inactiveObjectsContainer.transform;
            obj.SetActive(false);
            pool.Enqueue(obj);
        }
    }

    public Symbol InstantiateSymbol(string resourceRequestTag)
    {
        GameObject gameObject;
        if (pool.Count == 0)
        {
            GameObject resource = ResourceManager.sharedManager.LoadPrefab("symbol_pool_object", resourceRequestTag);
            // Objects made when the pool is empty start active and are left for the caller to
            // parent.
            gameObject = Instantiate(resource);
        }
        else
        {
            gameObject = pool.Dequeue();
            gameObject.SetActive(true);
        }

        Symbol symbol = gameObject.GetComponent<Symbol>();
        // Reset runs for both new and reused objects, so any previous animation link and hidden
        // sprite are cleared.
        symbol.Reset();
        return symbol;
    }

    // Accepts the root gameobject of the symbol (not sprite object/graphics node object). It's the one instantiated
    public void DestroySymbol(GameObject symbolObject)
    {
        // There is no duplicate check, so returning the same object twice would let it be handed
        // out to two callers.
        pool.Enqueue(symbolObject);
        symbolObject.SetActive(false);
        symbolObject.transform.parent = inactiveObjectsContainer.transform;
    }
}
