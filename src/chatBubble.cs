/*
 * Types chat text into a Text field with a DOTween typewriter tween. Before typing, the text is
 * reflowed: generateLines breaks after every five words and oneWord hyphenates pieces longer than
 * ten characters. addText appends on a new line below the existing text, and setText replaces it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class chatBubble : MonoBehaviour
{
    /// <summary>
    /// Read as characters per second, because both tweens are set speed-based.
    /// </summary>
    float typeSpeed = 15f;
    public Text txtfield;
    // Use this for initialization
    void Start()
    {

    }

    public void addText(string newLine)
    {
        txtfield.DOText((txtfield.text+"\n"+generateLines(newLine)), typeSpeed, true, ScrambleMode.None, null).SetSpeedBased(true).SetEase(Ease.Linear);
    }
    public void setText(string newLine)
    {
        txtfield.DOText((generateLines(newLine)), typeSpeed, true, ScrambleMode.None, null).SetSpeedBased(true).SetEase(Ease.Linear);
    }
    public string generateLines(string line,int leng=5)
    {
        string[] arr = line.Split(' ');
        int i = 0;
        string final = "";
        while (i < arr.Length)
        {
            final += oneWord(arr[i],10);
            i++;
            // Example with leng 5 and seven words: a newline follows word five, single spaces
            // separate the others, and nothing is added after the last word.
            if (i % leng == 0)
            {
                if (i != arr.Length)
                {
                    final += ("\n");
                }
            }
            else
            {
                if (i != arr.Length)
                {
                    final += (" ");
                }
            }
        }
        return final;
    }
    public string oneWord(string line,int leng=10)
    {
        // i ends on the inserted newline (past the hyphen), so the next piece starts at i+1.
        for(int i = leng; i < line.Length; i+=leng+1)
        {
            // Example with leng 10: "abcdefghijkl" becomes "abcdefghij-" then a newline then "kl",
            // and the next i is 22, past the end.
            if (line[i] != ' ')
            {
                line = line.Insert(i, "-");
                i++;
            }
            line = line.Insert(i, "\n");

        }
            return line;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
