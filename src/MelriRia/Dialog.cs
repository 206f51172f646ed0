/*
 * A two-button dialog. Construct fills in the message, button labels and name. Pressing either
 * button runs that button's callback, then every onDialogClose subscriber with this dialog, and
 * then closes the Screen.
 */
using UnityEngine;

namespace MelriRia
{
[RequireComponent(typeof(Screen))]
public class Dialog : MonoBehaviour
{
    public delegate void button1Press();
    public button1Press onButton1Press;

    public delegate void button2Press();
    public button2Press onButton2Press;

    public tk2dUIItem button1;
    public tk2dUIItem button2;

    public tk2dTextMesh button1Text;
    public tk2dTextMesh button2Text;

    public tk2dTextMesh messageText;

    private Screen screen;
    public delegate void dialogClose(Dialog dialog);
    private dialogClose dialogCloseCallback;

    /// <summary>
    /// Outside code can only add or remove handlers; only the press handlers invoke them.
    /// </summary>
    public event dialogClose onDialogClose { add { dialogCloseCallback += value; } remove { dialogCloseCallback -= value; } }

    private string dialogNameText;

    /// <summary>
    /// Set only through Construct. Close listeners receive the dialog and can read it.
    /// </summary>
    public string dialogName { get { return dialogNameText; } private set { dialogNameText = value; } }

    // Use this for initialization
    void Start()
    {
        screen = GetComponent<Screen>();

        button1.OnClick += press1;
        button2.OnClick += press2;
    }

    /// <summary>
    /// Only sets text and the name. The buttons are wired in Start.
    /// </summary>
    public void Construct(string name, string message, string button1Text, string button2Text)
    {
        this.messageText.text = message;
        this.button1Text.text = button1Text;
        this.button2Text.text = button2Text;
        this.dialogName = name;
    }

    void press1()
    {

        // Order matters: the button callback runs before the close listeners, and the screen
        // closes last.
        if (this.onButton1Press != null)
            this.onButton1Press();
        if (this.dialogCloseCallback != null)
            this.dialogCloseCallback(this);

        screen.Close();
    }

    void press2()
    {

        // The same sequence as press1, using the second button's callback.
        if (this.onButton2Press != null)
            this.onButton2Press();
        if (this.dialogCloseCallback != null)
            this.dialogCloseCallback(this);

        screen.Close();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
}
