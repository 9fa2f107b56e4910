/*
 * Gives renderers a private material copy with a chosen render queue, either for this object and
 * its child SetRenderQueue components or for a whole transform tree. It can also set sorting
 * layers recursively. The copy is kept in mMat and destroyed along with this component.
 */
using UnityEngine;
public class SetRenderQueue : MonoBehaviour {
	public bool isUpdateChild;
	public int renderQueue = 3000;
	private Material mMat;
	
	private UISprite sprite;
	// Use this for initialization
	void Start () {
	
	}

	void OnDestroy ()
	{
		if (mMat != null) GameObject.Destroy(mMat);
	}
	public void SetRenderQueueWithAllChild(int newRenderQueue)
	{
		// Equal values return early, so the children are not updated either, even if their values
		// differ.
		if(newRenderQueue != renderQueue)
		{
			UpdateRenderQueue(newRenderQueue);
			if(isUpdateChild){
				// The array includes this component, so its own renderer gets a second fresh
				// material copy.
				SetRenderQueue[] children = transform.GetComponentsInChildren<SetRenderQueue>();
				foreach (SetRenderQueue child in children) {
					child.UpdateRenderQueue(newRenderQueue);
				}
			}
		}
		
	}	public void UpdateRenderQueue(int newRenderQueue)	{		renderQueue = newRenderQueue;		Renderer renderer = GetComponent<Renderer>();
		// Each call copies sharedMaterial into a new material, so repeated calls build on the
		// shared asset rather than on the previous copy. An object with no renderer only records
		// the new value.
		if(renderer == null)		{			ParticleSystem particleRenderer = GetComponent<ParticleSystem>();			if(particleRenderer != null)			{				renderer = particleRenderer.GetComponent<Renderer>();			}		}		if(renderer != null)        {			mMat = new Material(renderer.sharedMaterial);			mMat.renderQueue = newRenderQueue;			renderer.material = mMat;
        }	}
	
	/// <summary>
	/// Unlike UpdateRenderQueue, this walks every descendant transform, whether or not it has a
	/// SetRenderQueue, and stores the value in this component's own field.
	/// </summary>
	public void SetRenderQueueWithAllChild_New(Transform tran, int newRenderQueue)
	{
		renderQueue = newRenderQueue;
		Renderer renderer = tran.GetComponent<Renderer>();
        if (renderer == null)
        {
            ParticleSystem particleRenderer = tran.GetComponent<ParticleSystem>();
            if (particleRenderer != null)
            {
                renderer = particleRenderer.GetComponent<Renderer>();
            }
        }
        if (renderer != null)
        {
			mMat = new Material(renderer.sharedMaterial);
			mMat.renderQueue = newRenderQueue;
			renderer.material = mMat;
        }
		
		for(int i = 0;i < tran.childCount; ++i)
		{
			 SetRenderQueueWithAllChild_New(tran.GetChild(i), newRenderQueue);
		}
	}
	
	/// <summary>
	/// Sets the sorting layer in place on each renderer found in the tree; no material is copied.
	/// </summary>
	public void SetLayerIdWithAllChild_New(Transform tran, int sortingLayerID)
	{
		Renderer renderer = tran.GetComponent<Renderer>();
        if (renderer == null)
        {
            ParticleSystem particleRenderer = tran.GetComponent<ParticleSystem>();
            if (particleRenderer != null)
            {
                renderer = particleRenderer.GetComponent<Renderer>();
            }
        }
        if (renderer != null)
        {
			renderer.sortingLayerID = sortingLayerID;
        }
		
		for(int i = 0;i < tran.childCount; ++i)
		{
			 SetLayerIdWithAllChild_New(tran.GetChild(i), sortingLayerID);
		}
	}
}
