/*
 * Whenever a collider enters this object's trigger, spawns a WaterWave copy as a child. The copy
 * is scaled to scaleWave times this object's x scale, raised slightly and turned toward the
 * entering collider.
 */
using UnityEngine;

public class WaterCollisionBehaviour : MonoBehaviour
{
    public float scaleWave = 0.97f;
    public GameObject WaterWave;

    // Use this for initialization
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter(Collider myTrigger)
    {
        if (WaterWave != null)
        {
            var go = GameObject.Instantiate(WaterWave);
            var goTransform = go.transform;
            goTransform.parent = this.transform;
            // With x scale 2 and scaleWave 0.97 the wave ends up 1.94 in world space, since the
            // parent's own scale applies on top of this local scale.
            float finalScale = scaleWave;
            goTransform.localScale = new Vector3(finalScale, finalScale, finalScale);
            goTransform.localPosition = new Vector3(0, 0.001f, 0);

            goTransform.LookAt(myTrigger.transform.position);

        }

    }

}
