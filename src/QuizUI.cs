/*
 * Asset of prefabs and colour mappings that builds quiz UI elements under a given container. It
 * spawns shapes looked up by type and tinted by colour type, numbered answer options, runs of
 * empty blocks and sign labels. Where a Spawn method returns a Text, the caller can use it to
 * change that label later.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "QuizUI", menuName = "Scriptables/QuizUI")]

public class QuizUI : ScriptableObject
{
    [System.Serializable]
    public class ShapeData
    {
        public GameObject shapePrefab;
        public Shapes shape;
    }
    
    [System.Serializable]
    public class ShapeColorData
    {
        public Color color;
        public ShapeColor colorType;
    }
    public List<ShapeData> shapeData;
    public List<ShapeColorData> shapeColor;
    public GameObject ansPrefab;
    public GameObject emptyBlocks;
    public GameObject signPrefab;


    public void SpawnShape(CasinoGames.ShapeData m_shape,Transform m_container)
    {
        // Each lookup takes the first matching entry. With no shape match nothing is spawned, and
        // with no colour match the prefab keeps its own colour.
        ShapeData speceficShapeData = shapeData.Where(x => x.shape == m_shape.shape).FirstOrDefault();
        ShapeColorData speceficShapeColorData = shapeColor.Where(x => x.colorType == m_shape.color).FirstOrDefault();

        if (speceficShapeData != null)
        {
            GameObject shapeObject = Instantiate(speceficShapeData.shapePrefab,m_container);
            if (speceficShapeColorData != null)
            {
                shapeObject.GetComponent<Image>().color = speceficShapeColorData.color;
            }
        }

    }


    public Text SpawnOptions(int index,string m_opt, Transform m_container)
    {
        Text optionText=Instantiate(ansPrefab, m_container).GetComponent<Text>();
        // No space is added, so index 2 with "Paris" shows "2)Paris".
        optionText.text = index + ")"+ m_opt;
        return optionText;
    }
	
	
	    public void SpawnEmptyBlocks(int m_numberOfBlocks, Transform m_container)
    {
        for (int i = 0; i < m_numberOfBlocks; i++)
        {
            Instantiate(emptyBlocks, m_container);
        }
    }
    

    public Text SpawnSign(string m_sign, Transform m_container)
    {
        // The label Text is taken from the sign prefab's first child, not from its root.
        Text _sign=Instantiate(signPrefab, m_container).transform.GetChild(0).GetComponent<Text>();
        _sign.text = m_sign;

        return _sign;
    }
}
