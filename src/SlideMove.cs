/*
 * Scrolls this transform left at 50 units per second. After every 556 units, it moves the leftmost
 * image to the right of the last one, so the images tile endlessly.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlideMove : MonoBehaviour
{
    public Image[] imageList;

    private float bgMove = 0; // 背景移动的缩放
    private int bgHeadIndex = 0;
    private const float Width = 556;
    // Use this for initialization
    void Start()
    {
        bgMove = 0;
        bgHeadIndex = 0;
    }

    // Update is called once per frame
    void Update()
    {
        float diff = Time.deltaTime * 50;
        transform.localPosition += Vector3.left * diff;
        bgMove += diff;
        if (bgMove > Width)
        {
            bgMove -= Width;
            // The images must be laid end to end, 556 wide, in array order. With three images,
            // image 0 moves to image 2's position plus 556, and image 1 becomes the head.
            imageList[bgHeadIndex].transform.localPosition = imageList[(bgHeadIndex + imageList.Length - 1) % imageList.Length].transform.localPosition + Vector3.right * Width;
            bgHeadIndex++;
            bgHeadIndex %= imageList.Length;
        }
    }
}
