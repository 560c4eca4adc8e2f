/*
 * Shows a diagnostics panel of server counters: frame rate, object counts, and message and byte
 * traffic in each direction. RefreshServerInfo writes each value as text. Byte counts go through
 * FormatValue, which shortens numbers of 1000 or more to a suffixed form with up to two decimals.
 */
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

public class UIConsole : UIBase
{
	public Button btnClient;
	public Button btnServer;
	public Button btnHost;

	public Text txtfps;
	public Text txtfoodCount;
	public Text txtmachine;
	public Text txtplayer;
	public Text txtsnake;

	public Text textMsgs;
	public Text textBuffMsgs;
	public Text textBytes;
	public Text textLastBuffered;
	public Text textMsgsIn;
	public Text textBytesIn;
	
	public override void InitWindowOnAwake()
	{
		base.InitWindowOnAwake ();

		UIId = UIId.UIConsole;
		UIType = UIType.Normal;
	}

	void OnStartClient(GameObject go)
	{
		SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UILogin);
	}

    /// <summary>
    /// The suffix at index i stands for a factor of 1000 to the power i+1.
    /// </summary>
    private static string[] suffixes = new string[] { "K", "M", "B", "T", "Q" };

    public void RefreshServerInfo(int fps, int food, int machine, int player, int snake,
            long msgsOut, int bufferedMsgs, long bytesOut, int lastBuffered, 
            long msgsIn, long bytesIn, long bytesOutSum, long bytesInSum)
    {
        this.txtfps.text = fps.ToString();
        this.txtfoodCount.text = food.ToString();
        this.txtmachine.text = machine.ToString();
        this.txtplayer.text = player.ToString();
        this.txtsnake.text = snake.ToString();

        textMsgs.text = msgsOut.ToString();
        textBuffMsgs.text = bufferedMsgs.ToString();
        textBytes.text = FormatValue(bytesOut) + " : " + FormatValue(bytesOutSum);
        textLastBuffered.text = lastBuffered.ToString();

        textMsgsIn.text = msgsIn.ToString();
        textBytesIn.text = FormatValue(bytesIn) + " : " + FormatValue(bytesInSum);
    }

    string FormatValue(long value)
    {
        // Zero and negative values are returned unchanged, because Log10 has no real result for
        // them.
        if (value <= 0)
        {
            return value.ToString();
        }
        else
        {
            // This gives the digit count minus one. For example, 123456 has Log10 of about 5.09,
            // so numZeros is 5 and suffix is 1.
            int numZeros = (int)Mathf.Floor(Mathf.Log10(value));
            int suffix = numZeros / 3;
            // The clamp caps suffix at 5, so suffixes[suffix - 1] stays inside the array even for
            // values beyond the last suffix.
            suffix = Mathf.Clamp(suffix, 0, suffixes.Length);

            if (value < 1000)
            {
                return value.ToString("0");
            }
            else
            {
                // Continuing the example, 123456 / 10^3 = 123.456, which formats as "123.46K".
                double shortValue = value / Mathf.Pow(10, suffix * 3);
                return string.Format("{0:.##}{1}", shortValue, suffixes[suffix - 1]);
            }
        }
    }
}
