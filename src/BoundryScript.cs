using UnityEngine;

public class BoundryScript : MonoBehaviour
{
	BoxCollider2D boxCollider;
    // Start is called before the first frame update
    void Start()
    {
        boxCollider = GetComponent<BoxCollider2D>();
    }

    void OnTriggerExit2D (Collider2D col)
    {
        // Any collider exiting makes this edge solid for good.
        boxCollider.isTrigger = false;
    }
}
