/*
 * Fits the 12.8-unit design width to any screen aspect by setting the orthographic size, then
 * stretches GamePanel vertically to fill the extra height.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour {

    public GameObject GamePanel;
    private float devHeight = 7.2f;
    private float devWidth = 12.8f;
    private void Start () {
        float screenHeight = Screen.height;
        float screenWidth = Screen.width;

        Debug.Log("screenHeight = " + screenHeight);
        Debug.Log("screenWidth = " + screenWidth);

        float height = this.GetComponent<Camera>().orthographicSize;
        float adjectRatio = Screen.width * 1.0f / Screen.height;
        float width = height * 2 * adjectRatio;
        Debug.Log("cameraWidth = " + width);

        // 宽度需要被调整
        height = devWidth / (2 * adjectRatio);

        Debug.Log("new orthographicSize = " + height);

        // Example: a 4:3 screen gives 12.8 / 2.667 = 4.8, so the panel is scaled by 9.6 / 7.2 =
        // 1.33 and placed at y 1.2. A 16:9 screen gives 3.6, scale 1 and offset 0.
        this.GetComponent<Camera>().orthographicSize = height;
        Debug.Log("new scale" + (height * 2/ devHeight));
        GamePanel.transform.localScale = new Vector3(1, (height * 2) / devHeight, 1);
        GamePanel.transform.position = new Vector3(0, (height * 2 - devHeight) / 2, 0);
    }
}
