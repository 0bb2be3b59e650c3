using UnityEngine;
using UnityEngine.UI;

public class FPSDisplay : MonoBehaviour
{

    public Text Text;

    float time;
    float counter;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        time += Time.deltaTime;
        counter++;
        // Average over 15 frames: 15 frames in 0.25 s shows 60.
        if (counter == 15)
        {
            Text.text = (counter / time).ToString();
            counter = 0;
            time = 0;
        }
    }
}
