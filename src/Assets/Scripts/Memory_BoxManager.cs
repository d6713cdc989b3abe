/*
 * Arranges the Memory boxes in a grid and deals animal pairs into them. activateBox reads the
 * screen orientation to pick the column count and cell size for the GridLayoutGroup. It then
 * writes each box's col and row and shows or hides the grid. Shuffle assigns every animal to two
 * boxes and randomises the order of the boxes. TurnLayoutOff stops the layout group so the boxes
 * stay where it last placed them.
 */
using UnityEngine;
using UnityEngine.UI;


public class Memory_BoxManager: MonoBehaviour 
{

    public Memory_Box[] boxes;
	
	public int pcNumCol;
	public int mobileNumCol;
	
	private GridLayoutGroup layout;
	
	private bool isPC;
	
	public int pcCellSize;
	public int mobileCellSize;
	
	public int numCol;
	
	public bool layoutActive=true;
	
	/// <summary>
	/// The order of steps matters. layout must be fetched before setNumCol writes constraintCount,
	/// and numCol must be set before setBoxCol uses it. setBoxRow in turn relies on the col values
	/// set just before it.
	/// </summary>
	public void activateBox(bool isActive){
		layout = GetComponent<GridLayoutGroup>();
		
	    isPC = SettingsManager.settings.isPC;
	    
	    setNumCol ();
	    
		changeBoxSize();
		
		setBoxCol();
		setBoxRow();
		
		gameObject.SetActive(isActive);		
	
	}
	
	public void Shuffle(){
		// An in-place Fisher-Yates shuffle of the twelve animal indices, each cast later to
		// MemoryGameManager.Animal.
		int[] ramdomAni = new int[12] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
        
        for (int i = 0; i < ramdomAni.Length; i += 1)
        {
            int temp = ramdomAni[i];
            int randomIndex = Random.Range(i, ramdomAni.Length);
            ramdomAni[i] = ramdomAni[randomIndex];
            ramdomAni[randomIndex] = temp;
        }
        
        // Half the box count gives the number of distinct animals. This count may not exceed 12,
        // or ramdomAni runs out of range.
        MemoryGameManager.Animal[] animals = new MemoryGameManager.Animal[boxes.Length / 2];

        for (int i = 0; i < animals.Length; i++)
        {
            animals[i] = (MemoryGameManager.Animal)ramdomAni[i];
        }
        
        // With 8 boxes, boxes 0-3 and 4-7 get the same four animals in the same order. The second
        // shuffle below then scatters these pairs.
        for (int i = 0; i < boxes.Length / 2; i++)
        {
            boxes[i].animalStored = animals[i];
            boxes[i + boxes.Length / 2].animalStored = animals[i];
        }

        for (int j = 0; j < boxes.Length; j++)
        {
            MemoryGameManager.Animal temp = boxes[j].animalStored;
            int randomIndex = Random.Range(j, boxes.Length);
            boxes[j].animalStored = boxes[randomIndex].animalStored;
            boxes[randomIndex].animalStored = temp;
        }
	}
	
	private void changeBoxSize(){
		if(Screen.width > Screen.height){
			layout.cellSize = new Vector2(pcCellSize,pcCellSize);
		}else{
			layout.cellSize = new Vector2(mobileCellSize,mobileCellSize);
		}
	}
	
	private void setNumCol(){
		if(Screen.width > Screen.height){
		  numCol = pcNumCol;
		}else{
	      numCol = mobileNumCol;
		}
		
		layout.constraintCount = numCol;
	}
	
	
	private void setBoxCol(){
		for(int i=0;i < boxes.Length;i ++){
			boxes[i].col = i%numCol;
		}
	}

	/// <summary>
	/// A new row starts whenever col wraps back to 0. With numCol 4, box 5 gets col 1 and row 1.
	/// </summary>
	private void setBoxRow(){
        int rowNum = 0;
        for (int i = 0; i < boxes.Length; i++)
        {
            if (i != 0 && boxes[i].col == 0)
            {
                rowNum++;
            }
            boxes[i].row = rowNum;
        }
	}
	
	/// <summary>
	/// Needs layout to be set, so activateBox must have run first.
	/// </summary>
	public void TurnLayoutOff(){
	  layoutActive=false;
	  
	  layout.enabled = false;
	  
	}
}
