/*
 * Passes calls through to the pet's PetHome and PetSetUp and temporarily swaps facial outfit
 * parts. Each swap is undone by a delayed refreshOutfit. It also moves an arm sorting group in
 * front and back.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class goIdle : MonoBehaviour {
    public PetHome pethome;
    public SortingGroup arm;

    /// <summary>
    /// Captured in Awake, before any setArmFront, so resetArm can restore the arm's original order.
    /// </summary>
    int armdefault;
    // Start is called before the first frame update
    void Start() {

    }

    void Awake() {
        if (arm != null) {
            armdefault = arm.sortingOrder;
        }
    }

    public void Idle() {
        pethome.Idle(0.3f);
    }

    public void pickUp() {
        pethome.pickUp();
    }

    public void Mad() {
        PetSetUp pet = GetComponentInParent<PetSetUp>();

        pet.updateOutfit("mouth", "mouth38", true);
        pet.updateOutfit("eyebrow", "eyebrow15", true);

        // refreshOutfit runs 1.3 s later and reverts the mouth and eyebrow. It is invoked by name,
        // so renaming that method breaks the revert.
        Invoke("refreshOutfit", 1.3f);
    }

    public void eatAnim()
    {
        PetSetUp pet = GetComponentInParent<PetSetUp>();

        pet.updateOutfit("mouth", "moutheat", true);

        Invoke("refreshOutfit", 2f);
    }

    public void playAnim(string anim) {
        // The Idle state blends in over 0.1 s; every other state blends over 0.3 s.
        if (anim == "Idle") {
            GetComponent<Animator>().CrossFade(anim, 0.1f);
        } else {
            GetComponent<Animator>().CrossFade(anim, 0.3f);
        }
    }

    public void setArmFront() {
        if (arm != null) {
            arm.sortingOrder = 160;
        }
    }

    public void resetArm() {
        if (arm != null) {
            arm.sortingOrder = armdefault;
        }
    }

    public void refreshOutfit() {
        GetComponentInParent<PetSetUp>().refreshOutfit();
    }

    public void eatIt() {
        pethome.eatIt();
    }
    // Update is called once per frame
    void Update() {

    }
}
