using UnityEngine;

public class MyScreenCapture : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.S))
        {
            CaptureScreenshot();
        }
    }

    public void CaptureScreenshot()
    {
        // Random.Range with ints excludes 10000, giving names like Screens/level_3_4821.png, a
        // path relative to the working directory.
        var fileName = "Screens/level_" + GameController.SelectedLevel + "_" + Random.Range(1, 10000) + ".png";
        ScreenCapture.CaptureScreenshot(fileName);
        Debug.Log("Screen saved " + fileName);
    }
}
