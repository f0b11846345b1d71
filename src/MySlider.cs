/*
 * Slider that reports to one static controller. Pressing makes it current and calls BeginSlide,
 * each drag calls UpdateSlide after the value moves, and release calls EndSlide. RestoreValue
 * resets the slider to the value it held at Awake and replays that sequence. sliderController must
 * be set before any of these run.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MySlider : Slider
{
    public interface ISliderController
    {
        void BeginSlide();
        void EndSlide();
        void UpdateSlide();
    }
    public static MySlider current;
    public static ISliderController sliderController;
    float startValue;

    void Awake()
    {
        startValue = value;
    }
    public override void OnPointerDown(PointerEventData eventData)
    {
        current = this;
        sliderController.BeginSlide();
        base.OnPointerDown(eventData);
    }
    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        sliderController.UpdateSlide();
    }
    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        sliderController.EndSlide();
    }
    public void RestoreValue()
    {
        current = this;
        value = startValue;
        sliderController.BeginSlide();
        sliderController.UpdateSlide();
        sliderController.EndSlide();
    }
}
