/*
 * Single-line chat entry for the lobby. While the item is selected, each frame's keyboard input is
 * folded into an unsent buffer. The buffer is shown upper-cased in mTextField with a blinking
 * caret and is sent through SteamLobbyManager on Enter. Incoming messages are appended to chatBox
 * by OnChatMessageReceived. Select and Unselect swap between the grey placeholder and the typed
 * text and toggle LimitedControls on every control, and Clear empties both the history and the
 * buffer.
 */
using UnityEngine;

public class ChatInputItem : AbstractMenuItem
{
    private const string EMPTY_TEXTFIELD_CHAT = "Chat here!";
    private const int MAX_CHAR_TEXT = 29;

    public GameObject caret;
    public tk2dTextMesh chatBox;

    /// <summary>
    /// Text typed but not yet sent; it survives Unselect and is cleared only by sending or by
    /// Clear.
    /// </summary>
    private string mCurrentUnflushedText = string.Empty;

    /// <summary>
    /// Caret position captured in Start and used whenever the buffer is empty.
    /// </summary>
    private Vector3 mOriginalPosition;

	protected override void Start()
	{
		base.Start();
        mOriginalPosition = caret.transform.position;
        chatBox.text = string.Empty;
        chatBox.Commit();

        mTextField.color = Color.grey;
        mTextField.text = EMPTY_TEXTFIELD_CHAT;
        mTextField.Commit();
        caret.SetActive(false);
	}

    public override void OnMouseEnter()
    {
        
    }

    /// <summary>
    /// Hover does nothing here; the base enter behaviour is triggered on click instead.
    /// </summary>
    protected override void OnMouseUpAsButton()
    {
        base.OnMouseEnter();
    }

    public void OnChatMessageReceived(SteamChatMessage aMessage)
    {
        string oldText = chatBox.text + ("\n^2" + aMessage.userName + " : ^0" + aMessage.message).ToUpper();
        // Keeps only the last 3000 characters by cutting from the front; a 3100-character history
        // becomes Substring(100).
        chatBox.text = oldText.Substring(Mathf.Max(0, oldText.Length - 3000));
        chatBox.Commit();
    }

    void Update()
    {
        if (!mIsSelected)
            return;

        HandleTextInput();
        UpdateTextfieldText();
    }

    private void HandleTextInput()
    {
        string inputString = Input.inputString;
        for (int i = 0; i < inputString.Length; i++) 
        {
			char c = inputString[i];
			// Backspace on an empty buffer is ignored.
			if (c == "\b"[0])
            {
				if (mCurrentUnflushedText.Length != 0)
				{
					mCurrentUnflushedText = mCurrentUnflushedText.Substring(0, mCurrentUnflushedText.Length - 1);
				}
			}
			else if (c == "\n"[0] || c == "\r"[0])
            {
                // An Enter with nothing typed returns at once, so any later characters in the same
                // frame's input are dropped.
                if (string.IsNullOrEmpty(mCurrentUnflushedText))
                    return;
                SteamLobbyManager.Instance.SendChatMessage(mCurrentUnflushedText);
				mCurrentUnflushedText = string.Empty;
			}
			else
            {
				mCurrentUnflushedText += c;
			}
		}
    }

    private void UpdateTextfieldText()
    {

        if (mCurrentUnflushedText.Length > MAX_CHAR_TEXT)
        {
            // Shows only the tail: with 35 characters typed, Substring(6, 29) displays the last
            // 29.
            mTextField.text = mCurrentUnflushedText.Substring(mCurrentUnflushedText.Length - MAX_CHAR_TEXT, MAX_CHAR_TEXT).ToUpper();
        }
        else
        {
            mTextField.text = mCurrentUnflushedText.ToUpper();
        }
        mTextField.Commit();

        if (mCurrentUnflushedText.Length == 0)
        {
            caret.transform.position = mOriginalPosition;
        }
        else
        {
            Bounds bounds = mTextField.GetComponent<Renderer>().bounds;
            // Right edge of the rendered text, so the caret sits after the last character.
            Vector3 pos = bounds.center + new Vector3(bounds.extents.x, 0f, 0f);
            caret.transform.position = pos;
        }

        float time = Mathf.Repeat(Time.time, 1f);
        // Blinks once per second, visible during the first half of each second.
        caret.SetActive(time < 0.5f);
    }

    public override void Unselect()
    {
        base.Unselect();
        ControlsManager.Instance.AllControls.ForEach((control) => { control.LimitedControls = false; });
        if (string.IsNullOrEmpty(mCurrentUnflushedText))
        {
            mTextField.color = Color.grey;
            mTextField.text = EMPTY_TEXTFIELD_CHAT;
            mTextField.Commit();
        }
        caret.SetActive(false);
    }

    public override void Select()
    {
        base.Select();
        ControlsManager.Instance.AllControls.ForEach((control) => { control.LimitedControls = true; });
        if (string.IsNullOrEmpty(mCurrentUnflushedText))
        {
            mTextField.color = Color.white;
            mTextField.text = mCurrentUnflushedText;
            mTextField.Commit();
        }
        caret.SetActive(true);
    }

    public void Clear()
    {
        chatBox.text = string.Empty;
        chatBox.Commit();
        mCurrentUnflushedText = string.Empty;
    }
}
