/*
 * Developer tools kept on one persistent object. Public bool fields act as one-shot commands: they
 * are toggled in the inspector and cleared by Update after running. Keyboard shortcuts cycle the
 * test resolutions and take screenshots. Screenshot names share the counter screenNum, which
 * PrepareScreenShotNum advances before each shot or batch. TakeScreenshotAllRes captures each of
 * MUI_setup_Scaler's test resolutions with and without the UI through HideUI, and LoadAllMissions
 * loads every mission scene in turn.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class TestingHelper : MonoBehaviour
{
    [NonSerialized]
    public static TestingHelper instance;
    public bool savePlayerNow;
    public bool deleteSaves;
    public bool setTutorialFinished;
    public bool callVictory;
    public bool addGem;
    public bool addGold;
    public bool loadAllMissions;
    [NonSerialized]
    public static int screenNum;
    private string messageResolution = string.Empty;
    private float messageResolutionEndTime;
    private bool interfaceHidden;
    private bool unitIconsHidden;
    private GameObject hiddenCam;
    private GameObject hiddenLabel;
    private bool isTestAccount;
    public virtual void Start()
    {
        // A second copy destroys its own object, so only the first instance survives across scene
        // loads.
        if (TestingHelper.instance)
        {
            UnityEngine.Object.Destroy(base.gameObject);
            return;
        }
        UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
        TestingHelper.instance = this;
    }
    public virtual void OnLevelWasLoaded(int level)
    {
        // Re-checked after every level load. Only a logged-in session with one of the listed
        // account ids sets the flag, and nothing here resets it to false.
        if (CloudSave_UserSession.IsLoggedIn())
        {
            uint logged_account_id = CloudSave_UserSession.logged_account_id;
            if (logged_account_id == 1u || logged_account_id == 4u || logged_account_id == 1433359u || logged_account_id == 622480u || logged_account_id == 1597354u)
            {
                this.isTestAccount = true;
            }
        }
    }
    public virtual bool IsTestAccount()
    {
        return this.isTestAccount ? true : false;
    }
    public virtual void Update()
    {
        this.StepTestingMode();
        // Each flag is cleared before its action runs, so a toggle triggers the action exactly
        // once even if the action throws.
        if (this.savePlayerNow)
        {
            this.savePlayerNow = false;
            Player.SaveToDisk();
        }
        if (this.deleteSaves)
        {
            this.deleteSaves = false;
            Player.ClearSave(true);
        }
        if (this.setTutorialFinished)
        {
            this.setTutorialFinished = false;
            Player.SetTutorialFinished(true);
            Player.SaveToDisk();
        }
        if (this.callVictory)
        {
            this.callVictory = false;
            UI_Victory.Victory();
        }
    }
    public virtual void NextResolution()
    {
        // Cycles through the test resolutions and wraps back to 0 after the last entry.
        MUI_setup_Scaler.currTestResolutionsIndex++;
        if (MUI_setup_Scaler.currTestResolutionsIndex >= MUI_setup_Scaler.testResolutions.Length)
        {
            MUI_setup_Scaler.currTestResolutionsIndex = 0;
        }
        Screen.SetResolution(MUI_setup_Scaler.testResolutions[MUI_setup_Scaler.currTestResolutionsIndex].width, MUI_setup_Scaler.testResolutions[MUI_setup_Scaler.currTestResolutionsIndex].height, false);
        this.messageResolution = "Resolution changed to: " + MUI_setup_Scaler.testResolutions[MUI_setup_Scaler.currTestResolutionsIndex].width + "x" + MUI_setup_Scaler.testResolutions[MUI_setup_Scaler.currTestResolutionsIndex].height + " (" + MUI_setup_Scaler.testResolutions[MUI_setup_Scaler.currTestResolutionsIndex].screenshotName + ")";
        // The message expires three seconds later in unscaled time, so changes to the game's time
        // scale do not stretch it.
        this.messageResolutionEndTime = Time.unscaledTime + 3f;
    }
    public virtual bool IsUIHidden()
    {
        return this.interfaceHidden;
    }
    public virtual bool AreUnitIconsHidden()
    {
        return this.unitIconsHidden;
    }
    public virtual void HideUI(bool hide)
    {
        // Calls that would not change the state return early. The objects stored by a hide are
        // what a later show reactivates.
        if (hide == this.interfaceHidden)
        {
            return;
        }
        if (hide)
        {
            this.interfaceHidden = true;
        }
        else
        {
            this.interfaceHidden = false;
        }
        if (this.interfaceHidden)
        {
            // Tries three paths for the UI camera. GameObject.Find skips inactive objects, so the
            // disabled objects are kept in fields in order to reactivate them.
            GameObject go = GameObject.Find("MUI_Camera");
            if (!go)
            {
                go = GameObject.Find("Player/MUI_Camera");
            }
            if (!go)
            {
                go = GameObject.Find("PlayerBase/MUI_Camera");
            }
            if (go)
            {
                go.SetActive(false);
                this.hiddenCam = go;
            }
            go = GameObject.Find("NAPISY/window");
            if (go)
            {
                go.SetActive(false);
                this.hiddenLabel = go;
            }
            return;
        }
        // Showing reactivates only what the last hide disabled, then forgets those references.
        if (this.hiddenCam)
        {
            this.hiddenCam.SetActive(true);
            this.hiddenCam = null;
        }
        if (this.hiddenLabel)
        {
            this.hiddenLabel.SetActive(true);
            this.hiddenLabel = null;
        }
    }
    public virtual void StepTestingMode()
    {
        if (KeyboardShortcuts.GetKeyDown(KbdShortcut.Testing_NextResolution)) this.NextResolution();
        if (KeyboardShortcuts.GetKeyDown(KbdShortcut.Testing_TakeScreenshot)) { this.PrepareScreenShotNum(false); this.TakeScreenshot(string.Empty); }
        if (KeyboardShortcuts.GetKeyDown(KbdShortcut.Testing_TakeScreenshotAllRes)) { this.PrepareScreenShotNum(true); this.StartCoroutine(this.TakeScreenshotAllRes()); }
        if (this.loadAllMissions) { this.loadAllMissions = false; this.StartCoroutine(this.LoadAllMissions()); }
        if (this.addGem) { this.addGem = false; Player.AddGems(1); }
        if (this.addGold) { this.addGold = false; Player.AddGold(1000); }
    }
    public virtual void PrepareScreenShotNum(bool allRes)
    {
        // Advances the shared counter that the following TakeScreenshot calls use. A whole
        // all-resolutions batch therefore shares one number, and its files are told apart by
        // resolution name and suffix.
        TestingHelper.screenNum++;
        string resolution = string.Empty + MUI_Screen.width + "x" + MUI_Screen.height;
        if (MUI_setup_Scaler.currTestResolutionsIndex >= 0 || allRes)
        {
            resolution = MUI_setup_Scaler.testResolutions[0].screenshotName;
        }
        string fileName = "Screenshot_" + TestingHelper.screenNum.ToString("0000") + "_" + resolution + ".png";
    }
    public virtual void TakeScreenshot(string suffix)
    {
        string resolution = string.Empty + MUI_Screen.width + "x" + MUI_Screen.height;
        // With a test resolution selected, the file is named after its screenshotName instead of
        // the live screen size, for example Screenshot_0007_NAME_NoUI.png.
        if (MUI_setup_Scaler.currTestResolutionsIndex >= 0)
        {
            resolution = MUI_setup_Scaler.testResolutions[MUI_setup_Scaler.currTestResolutionsIndex].screenshotName;
        }
        string fileName = "Screenshot_" + TestingHelper.screenNum.ToString("0000") + "_" + resolution + suffix;
        fileName = fileName + ".png";
        Application.CaptureScreenshot(fileName);
    }
    public virtual IEnumerator TakeScreenshotAllRes()
    {
        MUI_setup_Scaler.currTestResolutionsIndex = 0;
        while (MUI_setup_Scaler.currTestResolutionsIndex < MUI_setup_Scaler.testResolutions.Length)
        {
            Screen.SetResolution(MUI_setup_Scaler.testResolutions[MUI_setup_Scaler.currTestResolutionsIndex].width, MUI_setup_Scaler.testResolutions[MUI_setup_Scaler.currTestResolutionsIndex].height, false);
            Debug.Log("Resolution changed to " + MUI_setup_Scaler.testResolutions[MUI_setup_Scaler.currTestResolutionsIndex].width + "x" + MUI_setup_Scaler.testResolutions[MUI_setup_Scaler.currTestResolutionsIndex].height + " " + MUI_setup_Scaler.testResolutions[MUI_setup_Scaler.currTestResolutionsIndex].screenshotName);
            // Waits two frames and two frame ends after the resolution change before capturing,
            // and repeats the same waits after hiding the UI.
            yield return null;
            yield return null;
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            // The UI is shown for the first shot at each resolution and hidden for the _NoUI shot,
            // then shown again. The batch therefore ends with the UI visible whatever the starting
            // state.
            if (this.interfaceHidden)
            {
                this.HideUI(false);
            }
            this.TakeScreenshot(string.Empty);
            this.HideUI(true);
            yield return null;
            yield return null;
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            this.TakeScreenshot("_NoUI");
            this.HideUI(false);
            yield return null;
            MUI_setup_Scaler.currTestResolutionsIndex++;
        }
        // Leaves the last test resolution selected, which matches the screen size set by the final
        // iteration.
        MUI_setup_Scaler.currTestResolutionsIndex = MUI_setup_Scaler.testResolutions.Length - 1;
    }
    public virtual IEnumerator LoadAllMissions()
    {
        int i;
        for (i = 0; i < MissionManager.data.Length; i++)
        {
            string name = MissionManager.data[i].scene_name;
            Debug.Log("---- Loading " + name + " ----");
            // Each mission starts from a cleared save. Five seconds pass after each load request
            // before the next mission.
            Player.SetCurrentMission(name);
            SaveLoadManager.ClearSaveNow();
            yield return null;
            LoadingLevel.LoadLevel(name, false);
            yield return new WaitForSeconds(5f);
        }
    }
    public new void Main()
    {
    }
}
