/*
 * On start, sends one server request and uses the reply's success flag to choose the next step:
 * replace itself with the stage selected by m_AssetBundleIndex, or show a dialog that quits the
 * application. Start calls connect, which shows the status text and buffer indicator. Connect then
 * routes parsed JSON to onResponse and transport failures to onErrorResponse. The error dialog's
 * second button calls connect again, so every retry runs the same path. Awake runs before Start,
 * so m_Text is already resolved when connect writes the status text.
 */
using System;
using UnityEngine;
using MelriRia;

namespace MelriRia
{
public class ConnectionStage : AbstractStage
{
	/// <summary>
	/// This is a path relative to the host, and ServerRequest.sendRequest prefixes HOST_MELRIRIA to
	/// it.
	/// </summary>
	private static readonly string URL_REQUEST_IS_FIRST_MISSION = A.j.wg(81594);
	
	//Index in GameConfig.AssetBundles of the Stage to open on valid connection:
	[Header("Index in GameConfig.AssetBundles of the Stage to open on valid connection:")]
	public int m_AssetBundleIndex = 1;

	//Name of the universal script that takes the player from one stage to another
	public string STAGE_NAME = A.j.wg(81563);

	[Space(10)]
	public GameObject m_TextObject;
	public GameObject m_BufferObject;
	
	private static Dialog.button1Press onExitDisconnect;
	private static Dialog.button1Press onExitNoConnection;

	private ITextComponent m_Text;

	private Player player;
	private int client_version;		

	/// <summary>
	/// The success flag may arrive as a JSON bool or as a string. A string that bool.TryParse
	/// rejects, such as "yes", leaves success false and leads to the expiry dialog. A reply with
	/// the field in neither type goes to the error dialog instead.
	/// </summary>
	void onResponse(JSONObject response)
	{
		bool success = false;

		if(response.hasFieldOfType(A.j.wg(81401), JSONObject.Type.BOOL))
		{
			success = response.GetField(A.j.wg(81401)).b;
		}
		else if (response.hasFieldOfType(A.j.wg(81401), JSONObject.Type.STRING))
		{
			bool.TryParse(response.GetField(A.j.wg(81401)).str, out success);
		}
		else
		{
			//uspecified response
			onErrorResponse(string.Empty);
			return;
		}

		if(success)
		{
			// m_AssetBundleIndex must be a valid index into ASSET_BUNDLE_CONFIGURATIONS, otherwise
			// this line throws.
			AppEnvironment.instance.ReplaceStage(GameConfig.data.ASSET_BUNDLE_CONFIGURATIONS[m_AssetBundleIndex].name, StageOpenTriggerType.OnApplicationLaunch);
		}
		else
		{
			showScreenText(false);
			showBufferIndication(false);

			// If the reply lacks either field, that part of the dialog is shown as an empty
			// string.
			string expirationMsg = string.Empty;
			string expirationAlert = string.Empty;
			
			if(response.hasFieldOfType(A.j.wg(81416), JSONObject.Type.STRING))
				expirationMsg = response.GetField(A.j.wg(81416)).str;
			
			if(response.hasFieldOfType(A.j.wg(77295), JSONObject.Type.STRING))
				expirationAlert = response.GetField(A.j.wg(77295)).str;
			
			Dialog appExpiredDialog = DialogManager.sharedManager().displayAlert(DialogManager.EXIT_DIALOG_NAME, expirationAlert, expirationMsg, GameConfig.data.FIRST_STAGE);
			
			// The pause is taken only if the dialog actually appeared, and the button handler
			// releases it with the same key before quitting.
			if(appExpiredDialog != null)
			{
				PauseManager.sharedManager().Pause(A.j.wg(48558));
				
				appExpiredDialog.onButton1Press = delegate() {
					LogManager.sharedManager.Log(A.j.wg(48809));
					PauseManager.sharedManager().UnPause(A.j.wg(48558));
					AnalyticsManager.sharedManager().reportEvent(A.j.wg(48818));
					AnalyticsManager.sharedManager().endSession();
					Application.Quit();
				};
			}
		}
	}
	
	void onErrorResponse(string error_response)
	{
		Dialog exitDisconnectedDialog = DialogManager.sharedManager().displayDialog(DialogManager.EXIT_DIALOG_NAME, A.j.wg(81437), A.j.wg(48553), A.j.wg(48546), GameConfig.data.FIRST_STAGE);
		
		if(exitDisconnectedDialog != null)
		{
			PauseManager.sharedManager().Pause(A.j.wg(48558));
			
			exitDisconnectedDialog.onButton1Press = delegate() {
				LogManager.sharedManager.Log(A.j.wg(48809));
				PauseManager.sharedManager().UnPause(A.j.wg(48558));
				AnalyticsManager.sharedManager().reportEvent(A.j.wg(48818));
				AnalyticsManager.sharedManager().endSession();
				Application.Quit();
			};
			
			// Retrying issues a fresh ServerRequest, because each request object destroys itself
			// once it has finished.
			exitDisconnectedDialog.onButton2Press = delegate() {
				//Try connect again
				connect();
			};
		}

	}

	void connect()
	{
		updateScreenText(A.j.wg(81536));
		
		showBufferIndication(true);

		ServerRequest request = ServerRequest.createRequest();

		// Every request that ServerRequest reports as Finished arrives here and is parsed as JSON,
		// whatever its HTTP status.
		request.sendRequest(ConnectionStage.URL_REQUEST_IS_FIRST_MISSION, delegate(ServerResponse raw_response)
    	{
			JSONObject resp = new JSONObject(raw_response.text);
			onResponse(resp);
        },
        delegate(ServerResponse raw_error_response)
        {
			onErrorResponse(raw_error_response.error);
        });
	}

	public override void open(Action onCompletion)
	{

	}

	public override void close(Action onCompletion)
	{

	}

	void Awake()
	{
		m_Text = m_TextObject.GetComponent<ITextComponent>();
	}

	void Start()
	{
		connect();
	}
	
	/// <summary>
	/// Both the buffer object and the text object are null-checked, so either may be left
	/// unassigned in the scene.
	/// </summary>
	void showBufferIndication(bool show)
	{
		if(m_BufferObject != null)
		{
			m_BufferObject.SetActive(show);
		}
	}
	
	void showScreenText(bool show)
	{
        if (m_TextObject != null)
        {
            m_TextObject.SetActive(show);
        }
    }
	void updateScreenText(string text)
	{
		if(m_Text != null)
			m_Text.text = text;
	}

    public override void setPlayer(Player player)
    {
        this.player = player;
    }

	public override string getStageName ()
	{
		return STAGE_NAME;
	}
}
}
