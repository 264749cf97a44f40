/*
 * Builds modal pop-ups at runtime from prefabs held by ResourcesManager: a menu of caller-supplied
 * buttons, an alert with one button, and a yes/no confirmation. Each static call instantiates a
 * fresh copy and fills in its title, text and button labels. It wires click listeners that run the
 * optional callback and then destroy that copy. The menu variant also resizes its content panel to
 * fit the buttons it adopts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SytaVex {
    public class PopUp : MonoBehaviour {
       
        //Const
        public static float SCALE = Screen.width / Utils.WIDTH;

        //Objects
        public Button buttonLeft;
        public Text buttonLeftText;
        public Button buttonRight;
        public Text buttonRightText;
        public Text mainText;
        public Text titleText;
        public GameObject content;
        public GameObject buttonGroups;

        //Static
        public static void DisplayPopUpMenu (ResourcesManager resourcesManager, string title, Button[] buttons, bool scaleContent = true, System.Action callbackButtonClose = null, string labelButtonClose = "Close") {
            GameObject popUpObject = Instantiate(resourcesManager.popUpMenu);
            PopUp popUp = popUpObject.GetComponent<PopUp>();
            //Title
            popUp.titleText.text = title;
            //Size step 1
            float sizeContent = 460;
            //Buttons
            foreach (Button button in buttons) {
                RectTransform rt = button.GetComponent<RectTransform>();
                // The buttons are moved into the pop-up's button group, so they are destroyed
                // along with the pop-up when it closes.
                rt.SetParent(popUp.buttonGroups.transform);
                sizeContent += rt.sizeDelta.y;
            }
            //Size step 2
            sizeContent += 60 * (buttons.Length - 1);
            // With scaleContent false the prefab keeps its own height, and the computed size is
            // discarded.
            if (scaleContent) {
                RectTransform rt = popUp.content.GetComponent<RectTransform>();
                rt.sizeDelta = new Vector2(rt.sizeDelta.x, sizeContent);
            }
            //Buttons 
            popUp.buttonLeft.onClick.AddListener (() => {
                // The callback runs before Destroy, so it can still read the pop-up while it is
                // handling the click.
                if (callbackButtonClose != null) {
                    callbackButtonClose();
                }
                Destroy(popUp.gameObject);
            });
            popUp.buttonLeftText.text = labelButtonClose;
        }

        /// <summary>
        /// Only the left button is wired, and it serves as the single OK button.
        /// </summary>
        public static void DisplayPopUpAlert (ResourcesManager resourcesManager, string title, string mainText, System.Action callbackButtonOk = null, string labelButtonOk = "Ok", int mainTextFontSize = 60) {
            GameObject popUpObject = Instantiate(resourcesManager.popUpAlert);
            PopUp popUp = popUpObject.GetComponent<PopUp>();
            //Title
            popUp.titleText.text = title;
            //Body
            popUp.mainText.text = mainText;
            popUp.mainText.fontSize = mainTextFontSize;
            //Buttons
            popUp.buttonLeft.onClick.AddListener(() => {
                if (callbackButtonOk != null) {
                    callbackButtonOk();
                }
                Destroy(popUp.gameObject);
            });

            popUp.buttonLeftText.text = labelButtonOk;
        }

        /// <summary>
        /// The left button means No and the right button means Yes. Either one closes the pop-up
        /// after its callback, and a null callback just closes it.
        /// </summary>
        public static void DisplayPopUpConfirm (ResourcesManager resourcesManager, string title, string mainText, System.Action callbackButtonYes, System.Action callbackButtonNo = null, string labelButtonLeft = "No", string labelButtonRight = "Yes", int mainTextFontSize = 60) {
            GameObject popUpObject = Instantiate(resourcesManager.popUpConfirm);
            PopUp popUp = popUpObject.GetComponent<PopUp>();
            //Title
            popUp.titleText.text = title;
            //Body
            popUp.mainText.text = mainText;
            popUp.mainText.fontSize = mainTextFontSize;
            //Buttons
            popUp.buttonLeft.onClick.AddListener(() => {
                if (callbackButtonNo != null) {
                    callbackButtonNo();
                }
                Destroy(popUp.gameObject);
            });
            popUp.buttonRight.onClick.AddListener (() => {
                if (callbackButtonYes != null) {
                    callbackButtonYes();
                }
                Destroy(popUp.gameObject);
            });
            popUp.buttonLeftText.text = labelButtonLeft;
            popUp.buttonRightText.text = labelButtonRight;
        }
    }
}
