/*
 * Maps the Escape key to an action that suits the current screen. Each frame, Update first picks
 * the escape action again from scene and UI state, then runs it if Escape was pressed. An action
 * passed to SetEscapeCommand therefore lasts only until the next pick, except while a page under
 * the pause page is open, where the prior action stays. When the UI, dialogue or scene manager is
 * missing, Escape quits the application.
 */
using UnityEngine;
using UnityEngine.Events;


public class CommandManager : MonoBehaviour
{
	public static CommandManager instance = null;
	private UnityAction commandEscape;


	private InGameUI UIManager
	{
		get { return InGameUI.instance; }
	}

	private DialogueBoxManager DialogueManager
	{
		get { return DialogueBoxManager.instance; }
	}

	private LoadSceneManager LoadSecneManager
	{
		get { return LoadSceneManager.instance; }
	}

	private ChapterEngine ChapterEngine
	{
		get { return global::ChapterEngine.instance; }
	}

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}

		Init ();
	}

	void Init()
	{
		// Starting with quit keeps commandEscape non-null even if the first pick returns early.
		commandEscape = ApplicationQuit;
	}


	// Update is called once per frame
	void Update ()
	{
		SetEscapeCommand();

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			commandEscape();
		}
	}

	void ApplicationQuit()
	{
		Application.Quit();
	}

	public void SetEscapeCommand(UnityAction action)
	{
		if (action != null)
		{
			commandEscape = action;
		}
	}

	void SetEscapeCommand()
	{
		if (UIManager == null || DialogueManager == null || LoadSecneManager == null)
		{
			commandEscape = ApplicationQuit;
			return;
		}

		if (LoadSecneManager.currentSceneName == SceneName.Main)
		{
			if (MainUI.instance.setting.gameObject.activeInHierarchy)
			{
				commandEscape = CloseMainSetting;
			}
			else if (MainUI.instance.EndPanel.activeInHierarchy)
			{
				commandEscape = CloseEndPanel;
			}
			else
			{
				commandEscape = OpenEndPanel;
			}
		}
		else if (LoadSecneManager.currentSceneName == SceneName.Lobby)
		{
			commandEscape = LoadMain;
		}
		else
		{
			// In game scenes the pause page outranks dialogue, and dialogue outranks back buttons;
			// a page open under the pause page keeps whatever action was set before, such as one
			// from SetEscapeCommand.
			if (UIManager.CheckingActivePausePage())
			{
				if (UIManager.CheckingUnderPausePage())
				{
					return;
				}
				else
				{
					commandEscape = HidePause;
				}
			}
			else
			{
				if (DialogueManager.CheckingConversationOn())
				{
					commandEscape = TouchInput;
				}
				else
				{
					if (UIManager.CheckingActiveBtnBackFromMinigame())
					{
						commandEscape = BackFromMinigame;
					}
					else if (UIManager.CheckingActiveBtnBack())
					{
						commandEscape = BackFromScene;
					}
					else if (ChapterEngine != null)
					{
						commandEscape = ShowPause;
					}
					else
					{
						commandEscape = ApplicationQuit;
					}
				}
			}
		}
	}

	void ShowPause()
	{
		UIManager.Pause.OnClickBtnPause ();
	}

	void HidePause()
	{
		UIManager.Pause.OnClickBtnClosePausePop ();
	}

	void BackFromScene()
	{
		UIManager.OnClickBtnGoBack ();
	}

	void BackFromMinigame()
	{
		UIManager.OnClickBtnGoBackFromMini ();
	}

	void LoadMain()
	{
        LoadSecneManager.LoadScene(SceneName.Main, false);
	}

	void CloseMainSetting()
	{
		MainUI.instance.setting.gameObject.SetActive (false);
	}

	void CloseEndPanel()
	{
		MainUI.instance.EndPanel.gameObject.SetActive (false);
	}

	void OpenEndPanel()
	{
		MainUI.instance.EndPanel.gameObject.SetActive (true);
	}

	void TouchInput()
	{
		DialogueBoxManager.instance.conversationBoxController.UndisplayDialogue();
	}

}
