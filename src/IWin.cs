/// <summary>
/// A win event sent from the spin director to the machine.
/// </summary>
public interface IWin {
	WIN_TYPE getWinType();
	long getWinAmount();
}
