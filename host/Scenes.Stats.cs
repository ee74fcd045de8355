// The engine's part for the project statistics: the stats object with its database, the server reports and the
// stats panels of the viewer scene, built as the editor would have saved them.
using System;
using UnityEngine;
using UnityEngine.UI;
using SimpleSQL;

public static partial class Scenes
{
    /// <summary>
    /// Make alone gives a plain Transform; adding the RectTransform first lets every UI component
    /// added later lay out as a UI element.
    /// </summary>
    static GameObject StatsUi(string name, Transform parent, bool active = true)
    {
        var go = Make(name, parent, active);
        go.AddComponent<RectTransform>();
        return go;
    }
    static Text StatsText(string name, Transform parent, string text = "")
    {
        return Add<Text>(StatsUi(name, parent), t => t.text = text);
    }
    static InputField StatsInput(string name, Transform parent)
    {
        var field = Add<InputField>(StatsUi(name, parent));
        // The field shows typed text through its child "Text" object, which is linked here as its
        // textComponent.
        field.textComponent = StatsText("Text", field.transform);
        return field;
    }
    static Button StatsButton(string name, Transform parent, string text, params Action[] clicks)
    {
        var button = Add<Button>(StatsUi(name, parent));
        StatsText("Text", button.transform, text);
        // C# makes a fresh loop variable on each pass, so every listener calls its own action, and
        // the lambda turns each Action into a UnityAction.
        foreach (var click in clicks) button.onClick.AddListener(() => click());
        return button;
    }
    /// <summary>A toggle as the editor makes it: child 0 the background with its checkmark, child 1 the label.</summary>
    static GameObject StatsToggle(string name, Transform parent)
    {
        var go = StatsUi(name, parent);
        // The Background child is made before the Label, so it becomes child 0 and the label child
        // 1; the checkmark inside it is the toggle's graphic.
        var checkmark = Add<Image>(StatsUi("Checkmark", StatsUi("Background", go.transform).transform));
        StatsText("Label", go.transform, name);
        Add<Toggle>(go, t => t.graphic = checkmark);
        return go;
    }

    /// <summary>S_ZENRILIO_STATS with its SimpleSQLManager and list, S_ZENRILIO_DB_MANAGER, the details panel shown after an
    /// import ("Project stats details") and the settings panel that edits the user and tag lists.</summary>
    static void ViewerStats()
    {
        var canvas = Make("StatsCanvas");
        Add<Canvas>(canvas);

        var settings = StatsUi("ProjectStatsSettings", canvas.transform);
        var saveUsers = StatsButton("SaveUsernamesButton", settings.transform, "Enregistrer");
        var saveTags = StatsButton("SaveTagsButton", settings.transform, "Enregistrer");
        // GetComponentInChildren finds the "Text" child that StatsButton made, and the save script
        // uses that button label to show its confirmation.
        Text saveUsersText = saveUsers.GetComponentInChildren<Text>(), saveTagsText = saveTags.GetComponentInChildren<Text>();
        var save = Add<S_ZENRILIO_PROJECT_STATS_DETAILS_SAVE>(settings, s =>
        {
            s.usernames = StatsInput("UsernamesInputField", settings.transform);
            s.tagsInputField = StatsInput("TagsInputField", settings.transform);
            s.saveConfirmationText = saveUsersText;
            s.saveTagsConfirmationText = saveTagsText;
        });
        saveUsers.onClick.AddListener(save.saveData);
        saveTags.onClick.AddListener(save.saveDataTags);

        // Shared with the importers' part of the scene: made here only when missing.
        if (GameObject.Find("S_ZENRILIO_DB_MANAGER") == null) Add<S_ZENRILIO_DB_MANAGER>(Make("S_ZENRILIO_DB_MANAGER"));
        // When a stats object already exists, only the settings panel and the DB manager check
        // above run; the details panel, the stats panel and the sync button are not built.
        if (GameObject.Find("S_ZENRILIO_STATS") != null) return;

        var detailsObject = StatsUi("Project stats details", canvas.transform);
        var panel = StatsUi("ProjectStatsDetailPanel", detailsObject.transform);
        var users = StatsUi("Usernames", panel.transform);
        var tags = StatsUi("Tags", panel.transform);
        var reference = StatsInput("ProjectReference", panel.transform);
        var validate = StatsButton("ValidateButton", panel.transform, "Valider");
        // The tooltip is passed on as its GameObject, not as the Text component.
        var tooltip = StatsText("TooltipManqueInfos", panel.transform, "Veuillez choisir un concepteur, un tag et une reference").gameObject;
        var details = Add<S_ZENRILIO_PROJECT_STATS_DETAILS>(detailsObject, d =>
        {
            d.firstUsernameToggle = StatsToggle("Username", users.transform);
            d.usernameArrayParent = users;
            d.firstTagsToggle = StatsToggle("Tag", tags.transform);
            d.tagsArrayParent = tags;
            d.projectStatsDetailPanel = panel;
            d.projectReferenceInputFieldText = reference;
            d.validateButton = validate;
            d.tooltipManqueInfos = tooltip;
        });

        var statsPanel = StatsUi("StatsPanel", canvas.transform);
        // Content sits under "Scroll View" and then "Viewport", and it is the container that the
        // stats script fills from its project row prefab.
        var content = StatsUi("Content", StatsUi("Viewport", StatsUi("Scroll View", statsPanel.transform).transform).transform);
        var statsObject = Make("S_ZENRILIO_STATS");
        var database = Add<SimpleSQLManager>(statsObject);
        // The SimpleSQLManager shares the object with the stats script, and Resources.Load gives
        // null when there is no "ProjectInfoUI" prefab.
        var stats = Add<S_ZENRILIO_STATS>(statsObject, s =>
        {
            s.dbManager = database;
            s.projectInfoUIPrefab = Resources.Load<GameObject>("ProjectInfoUI");
            s.contentUI = content;
            // The stats script reads the reference from the input field's Text child, not from the
            // InputField itself.
            s.projectReferenceInputFieldText = reference.textComponent;
            s.S_ZENRILIO_PROJECT_STATS_DETAILS = details;
        });
        // Unity runs listeners in the order they were added, so the current project's user is
        // updated before the details panel is hidden.
        validate.onClick.AddListener(stats.updateCurrentProjectUser);
        validate.onClick.AddListener(details.hideProjectStatsDetailPanel);
        // The sync button is made last; it calls the stats script's syncedProjectToRemoteDatabase.
        StatsButton("SyncButton", statsPanel.transform, "Synchroniser", stats.syncedProjectToRemoteDatabase);
    }
}
