/*
 * Runs the body-shape editing screen: one slider per skeleton bone scales that bone in x and z,
 * and a clicked object picks the food type. ApplyChanges saves both and loads the creature editor.
 * On start it replaces the saved body texture file with beginningTexture, re-encoded as a 512-wide
 * PNG.
 */
using System.IO;
using UnityEngine;

public class BodyShapeController : MonoBehaviour, MySlider.ISliderController
{
    [Header("Requirement")]
    public Texture2D beginningTexture;
    public Transform selectionOfFoodType;
    public Transform[] skeleton;
    public Transform slidersParent;
    public GameObject sliderPrefab;
    Transform currentBone;
    string nameOfFoodType;
    void Start()
    {
        Camera.main.aspect = 1.7777778f;
        CreateSliders();

        if (File.Exists(Progress.TexturePath()))
            File.Delete(Progress.TexturePath());
        Color32[] pixels = beginningTexture.GetPixels32();
        // SetPixels32 needs one pixel per texel, so beginningTexture must be 512 by
        // Info.textureHeight.
        Texture2D texture = new Texture2D(512, Info.textureHeight);
        texture.SetPixels32(pixels);
        texture.Apply();
        byte[] textureStream = texture.EncodeToPNG();
        File.WriteAllBytes(Progress.TexturePath(), textureStream);
    }
    public void ApplyChanges()
    {
        Progress.SetBodyShape(skeleton);
        // Only an object named exactly Plant counts; if no type was clicked, nameOfFoodType is
        // null and compares unequal.
        Progress.SetFoodType((nameOfFoodType == "Plant").ToInt());
        Scene.Load(SceneName.CreatureEditor);
    }
    public void RestoreDefault()
    {
        foreach (MySlider slider in slidersParent.GetComponentsInChildren<MySlider>())
            slider.RestoreValue();
    }
    public void ChangeFoodType(Transform transform)
    {
        selectionOfFoodType.position = transform.position;
        nameOfFoodType = transform.name;
    }
    public void BeginSlide()
    {
        // The bone is picked by the slider's sibling index, so sliders must stay in the same order
        // as skeleton, which is the order CreateSliders creates them in.
        currentBone = skeleton[MySlider.current.transform.GetSiblingIndex()];
    }
    public void EndSlide()
    {

    }
    public void UpdateSlide()
    {
        float x = MySlider.current.value;
        // Values below 1 move halfway back toward 1, so 0.4 becomes 0.7; values of 1 or more are
        // used unchanged.
        if (x < 1)
            x += (1 - x) / 2;
        currentBone.localScale = new Vector3(x, 1, x);
    }
    void CreateSliders()
    {
        MySlider.sliderController = this;
        foreach (Transform bone in skeleton)
            Main.CanvasChildNew(slidersParent, sliderPrefab, new Vector2(0, bone.position.y * 1.2f));
    }
}
