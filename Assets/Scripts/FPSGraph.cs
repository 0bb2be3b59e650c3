/*
 * Samples the frame rate every two frames into a 200-slot ring buffer. Every 16 frames it redraws
 * that buffer as a bar graph on the texture shown by GraphImage and writes the latest sample as
 * text. Bars are coloured by comparing them with FramerateGood and FramerateOk, each taken as a
 * fraction of FramerateMax. On the GearVR platform the extra text also lists OVRPlugin device
 * readings.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSGraph : MonoBehaviour
{

    public RawImage GraphImage;
    public Text Text;

    public Text Max;
    public Text High;
    public Text Med;

    public Text ExtraText;

    /// <summary>
    /// Ring buffer of frame rate samples, frameLimit long. idx is the slot the next sample goes
    /// into, so idx-1 holds the newest sample.
    /// </summary>
    int[] framesArr;
    float time;
    int idx;
    int counter;

    int counterText;

    int LastVal;

    float FGP;
    float FOP;

    Texture2D texture;
    public int FramerateMax = 60;
    public int FramerateGood = 58;
    public int FramerateOk = 50;

    System.Collections.Generic.List<int> frames = new System.Collections.Generic.List<int>();
    int frameLimit = 200;
    // Use this for initialization
    void Start()
    {
        texture = new Texture2D(frameLimit, 100);
        GraphImage.texture = texture;

        Max.text = FramerateMax.ToString();
        High.text = FramerateGood.ToString();
        Med.text = FramerateOk.ToString();

        framesArr = new int[frameLimit];

        // These thresholds are fractions of FramerateMax, the same scale as the bar heights. With
        // 60, 58 and 50 they come to about 0.967 and 0.833.
        FGP = (float)FramerateGood / (float)FramerateMax;
        FOP = (float)FramerateOk / (float)FramerateMax;
    }

    // Update is called once per frame
    void Update()
    {
        counterText++;
        time += Time.deltaTime;
        counter++;

        if (counter == 2)
        {
            // Divides two frames by their summed deltaTime and rounds up. For example, two frames
            // in 0.036 s give 55.6, which is stored as 56.
            int CurrentFrames = Mathf.CeilToInt((float)counter / time);
            framesArr[idx] = CurrentFrames;
            LastVal = CurrentFrames;
            counter = 0;
            time = 0;
            idx++;
            if (idx >= frameLimit)
                idx = 0;
        }

        if (counterText >= 16)
        {
            counterText = 0;
            Text.text = LastVal.ToString();
            int height = texture.height;

            for (int x = frameLimit - 1; x >= 0; x--)
            {
                // Oldest to newest from left to right: x = frameLimit-1 maps to idx-1, the newest
                // sample.
                int currentIdx = (x + idx) % frameLimit;
                // Bar height as a fraction of FramerateMax, so any rate above the max fills the
                // whole column. For example, 55 of 60 is 0.917, which lies between FOP and FGP and
                // draws gray.
                float percentage = (float)framesArr[currentIdx] / FramerateMax;
                for (int y = 0; y < height; y++)
                {
                    float percentagebar = (float)y / height;
                    if (percentagebar <= percentage)
                    {
                        if (percentage > FGP)
                            texture.SetPixel(x, y, Color.green);
                        else if (percentage > FOP)
                            texture.SetPixel(x, y, Color.gray);
                        else
                            texture.SetPixel(x, y, Color.red);
                    }
                    else
                        texture.SetPixel(x, y, Color.clear);
                }
            }

            // Sends the SetPixel changes to the GPU. Without this call the graph on screen would
            // not change.
            texture.Apply();


            string TextVal = "";
            if (MainController.Platform == MainController.Platforms.GearVR)
            {

                TextVal += "\nCPU: " + OVRPlugin.cpuLevel;

                TextVal += "\nGPU: " + OVRPlugin.gpuLevel;

                TextVal += "\nIPD: " + OVRPlugin.ipd;

                TextVal += "\nBatTemp: " + OVRPlugin.batteryTemperature;

                TextVal += "\nBatLvl: " + OVRPlugin.batteryLevel;

                TextVal += "\nSDK: " + OVRPlugin.nativeSDKVersion;

                TextVal += "\nVolume: " + OVRPlugin.systemVolume;

                TextVal += "\nVSyncCount: " + OVRPlugin.vsyncCount;

                // Puts each latency field on its own line by turning every comma into a newline.
                TextVal += "\n" + OVRPlugin.latency.ToString().Replace(',', "\n".ToCharArray()[0]);
            }
            ExtraText.text = TextVal;
        }
    }
}
