/*
 * Builds the fur colour picker. The constructor fills a list of packed 0xRRGGBB colours, and Start
 * creates one button per entry under this object and tints it. setColor takes a colour and its
 * button, applies the colour to the pet and moves the enlarged highlight to that button. The field
 * set holds the one highlighted button and is shared between Start and setColor. parseShopData can
 * replace the list with the stylist shop's colours, but it must run before Start for the buttons
 * to reflect it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SimpleJSON;

    public class FurColor : MonoBehaviour
    {
        private List<int> Colors;
        private float lastX;
        private float lastY;
        private GameObject set;
        public GameObject pet;

        public FurColor()
        {
            // Some entries repeat, and each entry still gets its own button in Start.
            Colors = new List<int>();
            Colors.Add(0xfcfcfd);
            Colors.Add(0xffffff);
            Colors.Add(0xfaf8fa);
            Colors.Add(0x333333);
            Colors.Add(0x800000);
            Colors.Add(0x206f6a);
            Colors.Add(0xffa460);
            Colors.Add(0xfffcef);
            Colors.Add(0xf5f5fa);
            Colors.Add(0x465569);
            Colors.Add(0x66748a);
            Colors.Add(0xc3c9d7);
            Colors.Add(0x00cfd1);
            Colors.Add(0xfffad9);
            Colors.Add(0xffffff);
            Colors.Add(0x000000);
            Colors.Add(0x808080);
            Colors.Add(0x008000);
            Colors.Add(0xffee6f);
            Colors.Add(0x808000);
            Colors.Add(0xaaccbb);
            Colors.Add(0x800000);
            Colors.Add(0xffefc8);
            Colors.Add(0xaacc44);
            Colors.Add(0xe7ffff);
            Colors.Add(0x008080);
            Colors.Add(0xfa99a8);
            Colors.Add(0xd297ac);
            Colors.Add(0xeff2fe);
            Colors.Add(0x46a0a0);
            Colors.Add(0x915234);
            Colors.Add(0xf576c1);
            Colors.Add(0x008888);
            Colors.Add(0xffe79a);
            Colors.Add(0x3c5e43);
            Colors.Add(0xe622dd);
            Colors.Add(0xff4e38);
            Colors.Add(0x560d0d);
            Colors.Add(0x66b66e);
            Colors.Add(0x36d2ac);
            Colors.Add(0x303030);
            Colors.Add(0x008080);
            Colors.Add(0xff8a00);
            Colors.Add(0x779999);
            Colors.Add(0xede7dc);
            lastX = 36.5f;
            lastY = -40f;
        }

        void Awake()
        {
        }

        /// <summary>
        /// Clears the defaults and adds each colour node of the shop's stylist list, cast to int,
        /// in the order the node enumerates them.
        /// </summary>
        void parseShopData()
        {
                JSONNode itemsList = ServerManager.ShopsData["stylist"]["itemsList"]["colors"];
                Colors.Clear();

                foreach (KeyValuePair<string, JSONNode> item in itemsList)
                {
                     Colors.Add((int)item.Value);
                }
        }

        void Start()
        {
                // Buttons are instantiated from the c1 asset in list order, so their sibling order
                // matches Colors.
                for (int i=0; i<Colors.Count; i++)
                {
                        GameObject b = (Instantiate(Library.LoadAsset("c1", typeof (GameObject)), transform) as GameObject);
                        int color = Colors[i];
                        // Only the first exact int match with the pet's colour gets the enlarged
                        // start state, as only one button is tracked.
                        if (set == null && color == pet.GetComponent<PetSetUp>().color)
                        {
                                set = b;
                                set.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.5f).SetEase(Ease.InOutBack);
                        }
                        b.GetComponent<colorButtonScript>().color = color;
                        // Unpacks the colour by shifting, so 0x123456 gives r 0x12, g 0x34 and b
                        // 0x56, drawn fully opaque; bits above the lowest 24 are ignored.
                        byte r = (byte)((color >> 16) & 0xFF);
                        byte g = (byte)((color >> 8) & 0xFF);
                        byte bl = (byte)((color) & 0xFF);
                        b.GetComponent<Image>().color = new Color32(r, g, bl, 255);
                }
        }

                /// <summary>
                /// Shrinks the previously highlighted button back to scale 1 before enlarging the
                /// new one to 1.3, slightly larger than the 1.2 that Start gives the initial match.
                /// </summary>
                public void setColor(int color,GameObject button)
                {
                        pet.GetComponent<PlayerCustom>().setColor(color);
                        if (set != null)
                                set.transform.DOScale(new Vector3(1, 1, 1), 0.5f);
                        set = button;
                        set.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.5f).SetEase(Ease.InOutBack);
                }

        void Update()
        {

        }
    }
