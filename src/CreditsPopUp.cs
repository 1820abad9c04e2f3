/*
 * Builds the credits once, in Start, by appending sections to an AutoVerticalLayout from top to
 * bottom and then creating them all in one CreateSections call. The order is a logo, a fixed
 * web-address line, the version string, each credit group's localized title with its names, and an
 * end logo. Fixed gaps separate the sections.
 */
using UnityEngine;

public class CreditsPopUp : PopUp
{
    /// <summary>
    /// One credit group: a localization id for its heading and the plain, unlocalized names listed
    /// under it.
    /// </summary>
    [System.Serializable]
    public class CreditData
    {
        public string titleLocalizedId;
        public string[] names;
    }

    #region Editor Setup
    public AutoVerticalLayout autoLayout;

    /// <summary>
    /// Loaded with Resources.Load, so this must be a path relative to a Resources folder.
    /// </summary>
    [Path(PathAttribute.PresetPath.Resources)]
    public string logoPrefabPath;

    public tk2dTextMesh creditsTitleTextMeshPrefab;
    public tk2dTextMesh creditsNameTextMeshPrefab;

    public CreditData[] creditData;

    /// <summary>
    /// Also loaded with Resources.Load, so it follows the same Resources-relative path rule as
    /// logoPrefabPath.
    /// </summary>
    public string endLogoPrefabPath;
    #endregion

    /// <summary>
    /// Image sections go straight into the sections list with fixed pixel sizes, while text
    /// sections go through AppendSection.
    /// </summary>
    protected override void Start()
    {
        // Logo
        autoLayout.sections.Add(new GameObjectLayoutSection() { gameObjectPrefab = Resources.Load(logoPrefabPath) as GameObject, height = 148, width = 593 });
        autoLayout.AppendSpace(10);

        // Address
        autoLayout.AppendSection(new tk2dTextMeshLayoutSection()
                                 {
                                    textMeshPrefab = creditsNameTextMeshPrefab,
                                    textAnchor = TextAnchor.MiddleCenter,
                                    isLocalizedText = false,
                                    text = "www.gamestudio.example"
                                 });
        autoLayout.AppendSpace(10);

        // Version Number
        autoLayout.AppendSection(new tk2dTextMeshLayoutSection()
                                 {
                                    textMeshPrefab = creditsTitleTextMeshPrefab,
                                    textAnchor = TextAnchor.MiddleCenter,
                                    isLocalizedText = false,
                                    text = GameVersion.Instance.GetVersionString()
                                 });
        autoLayout.AppendSpace(50);

        // Credit Contents
        for(int i = 0; i < creditData.Length; i++)
        {
            autoLayout.AppendSection(new tk2dTextMeshLayoutSection() 
                                     { 
                                        textMeshPrefab = creditsTitleTextMeshPrefab, 
                                        textAnchor = TextAnchor.MiddleCenter, 
                                        isLocalizedText = true,
                                        localizationId = creditData[i].titleLocalizedId,
                                        localizationSheetName = "Game"
                                     });
            autoLayout.AppendSpace(18);

            for(int j = 0; j < creditData[i].names.Length; j++)
            {
                autoLayout.AppendSection(new tk2dTextMeshLayoutSection() 
                                         {  
                                            textMeshPrefab = creditsNameTextMeshPrefab, 
                                            textAnchor = TextAnchor.MiddleCenter, 
                                            isLocalizedText = false,
                                            text = creditData[i].names[j]
                                         });

                // Gaps go only between names. A group with three names gets two 8-unit gaps,
                // followed by the 50-unit gap after the group.
                if(j != creditData[i].names.Length - 1) // If is not last
                {
                    autoLayout.AppendSpace(8);
                }
            }

            autoLayout.AppendSpace(50);
        }

        // Adds 50 to the last group's 50-unit gap, leaving 100 before the end logo.
        autoLayout.AppendSpace(50); 
        
        // End Logo
        autoLayout.sections.Add(new GameObjectLayoutSection() { gameObjectPrefab = Resources.Load(endLogoPrefabPath) as GameObject, height = 190, width = 480 });
        autoLayout.AppendSpace(20);

        // Must run after every section has been appended, because it builds the layout from the
        // finished list.
        autoLayout.CreateSections();
    }
}
