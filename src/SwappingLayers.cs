/*
 * Holds layer numbers resolved from layer names once when the class initializes, and helpers that
 * move objects onto a given layer.
 */
using UnityEngine;

public class SwappingLayers {
  private const string LAYER_NAME_COLLECTED = "UILayerOnTop";
  private const string LAYER_NAME_BOSS = "UnderNGUIAboveUnityScaled";
  private const string LAYER_NAME_DEFAULT = "Default";
  private const string LAYER_NAME_TUTORIAL_TOP = "TutorialTop";

  /// <summary>
  /// NameToLayer returns -1 for a name not defined in the project's layer settings.
  /// </summary>
  public static int LAYER_COLLECTED = LayerMask.NameToLayer(LAYER_NAME_COLLECTED);
  public static int LAYER_BOSS = LayerMask.NameToLayer(LAYER_NAME_BOSS);
  public static int LAYER_DEFAULT = LayerMask.NameToLayer(LAYER_NAME_DEFAULT);
  public static int LAYER_TUTORIAL_TOP = LayerMask.NameToLayer(LAYER_NAME_TUTORIAL_TOP);

  public SwappingLayers() {
  }

  public static void SetLayer(int layer, GameObject gameObject)
  {
    gameObject.layer = layer;
  }

  /// <summary>
  /// Null tile graphics are ignored; the current animation object and its children move too, while
  /// the tile's own children keep their layer.
  /// </summary>
  public static void SetLayer(int layer, TileGraphics tileGraphic)
  {
    if (tileGraphic != null)
    {
      tileGraphic.gameObject.layer = layer;

      if (tileGraphic.currentAnim != null)
      {
        tileGraphic.currentAnim.gameObject.layer = layer;
        NGUITools.SetChildLayer(tileGraphic.currentAnim.transform, layer);
      }
    }
  }
}
