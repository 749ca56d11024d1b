using UnityEngine;
using UnityEngine.SceneManagement;

public class Marker : MonoBehaviour
{
    public int YLayer;
    public float Yposition;
    public int iStartLayer = 10000;
    // Start is called before the first frame update
    void Start()
    {

    }



    // Update is called once per frame
    void Update()
    {
        Yposition = this.transform.position.y;
        // Lower objects get higher values: y 1.5 gives 9985, y -1.5 gives 10015.
        YLayer = (int)(Yposition * -10) + iStartLayer;


    }

}
