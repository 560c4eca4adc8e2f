/*
 * Animates a row of two-state indicators. Start switches every item off, then roughly every 0.3
 * seconds Update picks a random level and switches on that many leading items.
 */
using UnityEngine;

public class RecordingAnimation : MonoBehaviour {

    public RAItem[] items;

    private float m_ChangeTimer;

	// Use this for initialization
	void Start () {
        for (int i = 0; i < items.Length;i++ )
        {
            items[i].SetState(false);
        }

        m_ChangeTimer = 0;
	}

    void RandomDisplay()
    {
        // Integer Random.Range excludes the upper bound, so num is 0 to 3; with num 2, items 0, 1
        // and 2 go on and the rest go off.
        int num = UnityEngine.Random.Range(0, 4);
        for (int i = 0; i < items.Length; i++)
        {
            items[i].SetState(i <= num);
        }
    }
	
	// Update is called once per frame
	void Update () {
        m_ChangeTimer += Time.deltaTime;
        if (m_ChangeTimer > 0.3f)
        {
            // Resetting to zero rather than subtracting 0.3 drops any overshoot, so the real
            // period is slightly longer than 0.3 seconds.
            m_ChangeTimer = 0.0f;
            RandomDisplay();
        }
	}
}

[System.Serializable]
public class RAItem
{
    public GameObject icon1;
    public GameObject icon2;

    public void SetState(bool isOn)
    {
        icon1.SetActive(!isOn);
        icon2.SetActive(isOn);
    }
}
