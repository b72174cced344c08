// Stand-in for NGUI's UILabel: keeps what the code sets; draws nothing.
public class UILabel : UIWidget
{
	public string text = "";
}
