/*
 * Draws and animates slot-machine win presentations: payline polylines across reel symbols,
 * outlines around winning symbols, a bounding rectangle for match-any wins, scatter buildup
 * effects, coin bursts and a blinking pay table. The public show methods choose a drawing style
 * from the machine's calculation type, take world positions from the reelSystem symbol transforms,
 * and pass them to the line drawer. Every line created is kept in allLinesAnimated,
 * allLinesNonAnimated or allSquares until clearLine destroys it. Animated lines report completion
 * through the drawer's end event, and lineAnimationEnded counts these to raise onAnimationComplete
 * once all tracked animated lines finish. Coin and pay-table effects run as coroutines on a
 * MonoBehaviour supplied by the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

public class LineAnimator
{
    public const float LINE_ANIMATION_DURATION = 0.7f;
    public const float AUTO_SPIN_LINE_ANIMATION_DURATION = 0.5f;
    /// <summary>
    /// Width in world units used by every line and square. Screen.width/50 is integer division,
    /// evaluated once when the class is first used, so a 1080-pixel-wide screen gives 21, not 21.6.
    /// </summary>
    public static readonly float k_LineWidth = Screen.width/50;
    private LineDefinitions m_LineDefinitions;
    private MelriRia.LineDrawer m_LineDrawer;
    private int m_DoneLines;
    /// <summary>
    /// Depth nudge for stacked paylines: showLine decrements it by 0.001 per line drawn, and only
    /// showAllLines resets it.
    /// </summary>
    private float m_Diff;
    /// <summary>
    /// Number of units by which squares and connecting lines are moved off the symbol plane along
    /// z.
    /// </summary>
    private readonly int k_SquareWith3DOffset = 2;
    
    public bool f_isDuringLineAnimation;
    private MelriRia.ReelSystem reelSystem; 
    /// <summary>
    /// Squares and connecting-line segments; clearLine destroys them together.
    /// </summary>
    private List<VectorLine> allSquares = new List<VectorLine>();
    
    /// <summary>
    /// Lines whose draw animation is running. Their count is the target that lineAnimationEnded
    /// compares against.
    /// </summary>
    private List<MelriRia.IAnimatedLineDrawer> allLinesAnimated = new List<MelriRia.IAnimatedLineDrawer>();
    
    private List<VectorLine> allLinesNonAnimated = new List<VectorLine>();

    private bool m_WithSound;

    /// <summary>
    /// Vertical spread offset for the next payline. It grows by 2.5 per line drawn so that
    /// overlapping lines separate.
    /// </summary>
    float m_CurrentWidth;
    
    MelriRia.CalculationType	calculationType;        // Type of win line calculation the machine uses

    private MelriRia.MachineTableDimensions m_MachineTableDimensions;

    public LineAnimator(MelriRia.ReelSystem reelSystem , MelriRia.MachineSettings machineSettings)
    {
        this.reelSystem=reelSystem;
        m_LineDefinitions = new LineDefinitions(machineSettings.MACHINE_TABLE_TYPE);
        m_LineDrawer = new MelriRia.LineDrawer(machineSettings.MACHINE_TAG);
        // Every line-animation end from this drawer feeds lineAnimationEnded, which decides when
        // onAnimationComplete fires.
        m_LineDrawer.onLineAnimationEndEvent+=lineAnimationEnded;
        m_DoneLines=0;
        f_isDuringLineAnimation = false;
        m_MachineTableDimensions = machineSettings.GetMachineTableDimensions();
        m_CurrentWidth = 0;
        calculationType = machineSettings.data.calculationType;
        m_MachineTAG = machineSettings.MACHINE_TAG;
        
        // The buildup prefab and executor exist only when the machine has scatter buildup.
        // ExecuteScatterBuildUpAnimation and stopPreviousBuildup use ScatterBuildup_, so they
        // depend on this branch having run.
        if(machineSettings.data.hasScatterBuildup)
        {
            ScatterBuildupPrefab_ = ResourceManager.sharedManager.LoadPrefab("BurstPrefab", machineSettings.MACHINE_TAG);
            ScatterBuildupGO_ = GameObject.Instantiate(ScatterBuildupPrefab_);
            ScatterBuildup_ = ScatterBuildupGO_.GetComponent(typeof(MelriRia.IScatterBuildupExecutor)) as MelriRia.IScatterBuildupExecutor;
            ScatterBuildupGO_.transform.parent = machineSettings.gameObject.transform;
            // The executor shares this instance's line drawer.
            ScatterBuildup_.setLineDrawer(m_LineDrawer);
        }
    }

    GameObject ScatterBuildupPrefab_;
    GameObject ScatterBuildupGO_;
    MelriRia.IScatterBuildupExecutor ScatterBuildup_;
    AudioSource mCurrentScatterBuildupSound;
    string m_MachineTAG = string.Empty;

    // Event handling
    public delegate void lineShownCallback(LineWinData lineWin);
    public event lineShownCallback onLineShown;
    
    public event AnimationComplete onAnimationComplete;

	/// <summary>
	/// Returns one enumerator per winning symbol that provides an animation for the event, without
	/// starting any of them. Each winningSymbols entry holds the reel index in x and the symbol's
	/// index within that reel in y. Symbols without an animation for the event are skipped, so the
	/// list can be shorter than the win or empty.
	/// </summary>
	public List<System.Collections.IEnumerator> showAnimationForLineWin(LineWinData lineWin, MelriRia.SymbolAnimationEvents animationEvent = MelriRia.SymbolAnimationEvents.WIN)
	{
		List<System.Collections.IEnumerator> animations = new List<System.Collections.IEnumerator>();

		List<Vector2> winningSymbolPositions = lineWin.winningSymbols;
		for( int i=0; i<winningSymbolPositions.Count; i++ )
		{
            Reel reel = reelSystem.reelsList[(int)winningSymbolPositions[i].x];
            Symbol symbol = reel.symbolList[(int)winningSymbolPositions[i].y];
            
			System.Collections.IEnumerator animation = symbol.getAnimationForEvent(animationEvent, reel.reelNumber, true);
			if( animation != null )
			{
				animations.Add(animation);
			}
		}

        return animations;
    }
 
    // Draw a line on the map with a given number and symbols along that line highlighted
    // selected with the offset and size modifier as needed
    public void showLine(LineWinData lineWin,float duration)
    {
        // Match-lines machines draw the payline polyline, match-any machines draw the bounding
        // rectangle, and any other calculation type only outlines the winning symbols. The
        // match-any branch raises no onLineShown; the square-only path raises it inside
        // showSquaresWithoutLines.
        if(calculationType == MelriRia.CalculationType.MATCH_LINES)
        {
            // Passing the winning symbol list, which is not null, makes the private showLine draw
            // a static line rather than an animated one.
            showLine(lineWin.winningLine, lineWin.winningSymbols, duration);
            onLineShown.Invoke(lineWin);
        }
        else if(calculationType == MelriRia.CalculationType.MATCH_ANY)
        {
            showMegawaysLine(lineWin);
        }
        else
        {
        	showSquaresWithoutLines(lineWin);
        }
    }
    
    /// <summary>
    /// Draws the first activeLines paylines as animated lines. m_CurrentWidth restarts at zero, but
    /// m_Diff keeps accumulating across calls.
    /// </summary>
    public void showActiveLines(int activeLines, float duration)
    {
        m_CurrentWidth =0;
    	
    	for (int i = 0; i < activeLines; i++)
		{
			// A null symbol list selects the animated drawing path, so each of these lines counts
			// toward onAnimationComplete.
			showLine(i,null,duration);
		}
    }

    public void showAllLines(List<LineWinData> i_WinningLines, float duration)
    {
        // Both offsets are reset so the first winning line sits unshifted and later ones fan out
        // from it.
        m_Diff=0;
        m_CurrentWidth =0;
        foreach (var i_WinningLine in i_WinningLines)
        {
            showLine(i_WinningLine,duration);
        }
    }

    // Clear old line out of line drawer
    public void clearLine()
    {
		// Animated lines are destroyed through their own Destroy, while static lines and squares
		// are destroyed as lists with VectorLine.Destroy; all three lists are then emptied.
		foreach (var line in allLinesAnimated)
		{
			if (line != null)
			{
				line.Destroy();
			}
		}

		allLinesAnimated.Clear();
        
        
        f_isDuringLineAnimation = false;
        
        VectorLine.Destroy(allSquares);
        VectorLine.Destroy(allLinesNonAnimated);
        
        allLinesNonAnimated.Clear();
        allSquares.Clear();
    }
    
    public void ExecuteScatterBuildUpAnimation(int reelIndex, int scatterStage, float duration)
    {
        // Fades the previous buildup sound to silence over 0.2 seconds and destroys its
        // AudioSource one second later, so sounds from different stages do not overlap.
        if(mCurrentScatterBuildupSound!=null)
        {
            MelriRia.SoundManager.sharedManager().FadeSource(mCurrentScatterBuildupSound, 0.2f, 0);
            GameObject.Destroy(mCurrentScatterBuildupSound, 1);
            mCurrentScatterBuildupSound = null;
        }
        
        stopPreviousBuildup();
        
        // Stopping happens before this range check, so an index at or beyond the reel count just
        // ends any running buildup without starting a new one.
        if(reelIndex>=reelSystem.reelsList.Count)
            return;
        
        Reel reel = reelSystem.reelsList[reelIndex];
        
        // The stage selects the clip; for example, scatterStage 2 loads Sounds/Scatters/Buildup_2
        // from the machine's resources.
        string sound = string.Format("Sounds/Scatters/Buildup_{0}",scatterStage.ToString());
        AudioClip clip = ResourceManager.sharedManager.LoadSound(sound, m_MachineTAG);
        mCurrentScatterBuildupSound = MelriRia.SoundManager.sharedManager().playEffectFromClip(clip);
        
        ScatterBuildup_.StartScatterBuildup(reel,scatterStage,duration);
    }
    
    public void stopPreviousBuildup()
    {
        ScatterBuildup_.StopPreviousBuildups();
    }

    /// <summary>
    /// Uses the same calculation-type dispatch as showLine, but match-lines wins get outlined
    /// symbols joined by connecting lines.
    /// </summary>
    public void showLineWithSquares(LineWinData i_WinLine)
    {
        if(calculationType == MelriRia.CalculationType.MATCH_LINES)
        {
            showLineWithSquares(i_WinLine, true);
        }
        else if(calculationType == MelriRia.CalculationType.MATCH_ANY)
        {
            showMegawaysLine(i_WinLine);
        }
        else
        {
        	showSquaresWithoutLines(i_WinLine);
        }
    }

    /// <summary>
    /// Outlines the rectangle spanned by the first and last winning symbols. Their centre positions
    /// give the x and y extremes, which are widened by half of the first symbol's 1x1 width and
    /// height; for example, centres at x 0 and 400 with width 100 span -50 to 450. Two animated
    /// copies of the closed rectangle start from opposite corners, and both must end before
    /// completion is reported.
    /// </summary>
    private void showMegawaysLine(LineWinData lineWin)
    {
        Vector2 botLeftIndex = lineWin.winningSymbols[0];
        Symbol botLeftSymbol = reelSystem.reelsList[(int) botLeftIndex.x].symbolList[(int)botLeftIndex.y];
        Vector2 topRightIndex = lineWin.winningSymbols[lineWin.winningSymbols.Count-1];
        Symbol topRightSymbol = reelSystem.reelsList[(int) topRightIndex.x].symbolList[(int)topRightIndex.y];

        float maxX = Mathf.Max(botLeftSymbol.transform.position.x, topRightSymbol.transform.position.x);
        float minX = Mathf.Min(botLeftSymbol.transform.position.x, topRightSymbol.transform.position.x);
        float maxY = Mathf.Max(botLeftSymbol.transform.position.y, topRightSymbol.transform.position.y);
        float minY = Mathf.Min(botLeftSymbol.transform.position.y, topRightSymbol.transform.position.y);

        maxX += botLeftSymbol.symbol1x1Width/2;
        minX -= botLeftSymbol.symbol1x1Width/2;
        minY -= botLeftSymbol.symbol1x1Height/2;
        maxY += botLeftSymbol.symbol1x1Height/2;

        // All four corners take the first symbol's z, so the rectangle lies flat in that plane.
        var topLeft = new Vector3(maxX,maxY, botLeftSymbol.transform.position.z);
        var topRight = new Vector3(minX, maxY, botLeftSymbol.transform.position.z);
        var botRight = new Vector3(minX, minY, botLeftSymbol.transform.position.z);
        var botLeft = new Vector3(maxX, minY, botLeftSymbol.transform.position.z);

        var p1 = new[]
        {
            topLeft, topRight, botRight, botLeft, topLeft
        };
          
        allLinesAnimated.Add(m_LineDrawer.startLineAnimation(p1, Color.white, 0.5f, m_MachineTAG));
        
        var p2 = new[]
        {
            botRight, botLeft, topLeft, topRight, botRight
        };

        var allLines3= m_LineDrawer.startLineAnimation(p2, Color.white, 0.5f, m_MachineTAG);
        allLinesAnimated.Add(allLines3);
    }
    
    
    // Draw a line on the map with a given number and symbols along that line highlighted
    // selected with the offset and size modifier as needed
    public void showLineWithSquares(LineWinData i_WinLine, bool connectSquares)
    {
        // Outlines each winning symbol with a square and, when connectSquares is true, links the
        // squares along the payline. onLineShown is raised at the end in both cases.
        List<Vector2> winningSymbolPositions = i_WinLine.winningSymbols;

        // The line number doubles as the index into the colour table, so each payline keeps its
        // own colour.
        Color col = m_LineDefinitions.m_LineColors[i_WinLine.winningLine];
        
        float lineWidth = calculateLineWidth();
        for( int i=0; i<winningSymbolPositions.Count; i++ )
        {
            Reel reel = reelSystem.reelsList[(int)winningSymbolPositions[i].x];
            Symbol symbol = reel.symbolList[(int)winningSymbolPositions[i].y];
            
            Bounds viewportBounds = reel.getViewportBounds();
            
            Vector3 symbolBounds = symbol.getSymbolBounds();
            Vector3 symbolPosition = symbol.getSymbolPosition();

            Vector2 symbolDimensions = new Vector2(reel.getSymbolWidth(), reel.getSymbolHeight());

            // Calculate the upper left corner of the rectangle.
            // Should be equal to - symbolDimensions/2 + symbolPosition.
            Vector3 p0 = new Vector3( symbolPosition.x-symbolDimensions.x/2, symbolPosition.y+symbolDimensions.y/2, symbolPosition.z - k_SquareWith3DOffset);

            // Clips the square to the reel's visible area: a top above the viewport is pulled down
            // to it, and a bottom below it is pushed up. For example, a viewport centred at y 0
            // with extent 300 and a symbol at y 280 of height 100 gives a top of 330, which is
            // clipped to 300.
            float topLaneLimit = viewportBounds.center.y+viewportBounds.extents.y;
            if(topLaneLimit<p0.y)
            {
                p0.Set(p0.x, topLaneLimit, p0.z);
            }
            
            float bottomLaneLimit = viewportBounds.center.y-viewportBounds.extents.y;
            
            // Calcualte the bottom right corner of the rectangle
            // Should equal symbolDimensions/2 + symbolPosition.
            Vector3 p1 = new Vector3( symbolPosition.x+symbolDimensions.x/2, symbolPosition.y-symbolDimensions.y/2, symbolPosition.z-k_SquareWith3DOffset);
            if(p1.y<bottomLaneLimit)
            {
                p1.Set(p1.x, bottomLaneLimit, p1.z);
            }

            VectorLine squareLine = null;
            
            // When DrawSquare returns null, nothing is tracked. A returned square is moved a
            // further k_SquareWith3DOffset along -z, on top of the corners' own offset.
            if((squareLine = m_LineDrawer.DrawSquare(p0, p1, col, lineWidth, !connectSquares)) != null)
            {
                squareLine.vectorObject.transform.position += new Vector3(0,0,-k_SquareWith3DOffset);
                allSquares.Add(squareLine);
            }
        }

        if(connectSquares)
        {
            // The connecting lines use the win's line number to continue along the payline past
            // the last winning symbol.
            drawConnectingLines(winningSymbolPositions, i_WinLine.winningLine, col, lineWidth);
        }

        onLineShown.Invoke(i_WinLine);
    }
    
    // Draw a square around each winning symbol, without connecting lines
    public void showSquaresWithoutLines(LineWinData i_WinLine)
    {
        // Uses the same square geometry and clipping as showLineWithSquares, but never draws
        // connecting lines and always passes false as DrawSquare's last argument.
        List<Vector2> winningSymbolPositions = i_WinLine.winningSymbols;

        Color col = m_LineDefinitions.m_LineColors[i_WinLine.winningLine];
        
        float lineWidth = calculateLineWidth();
        for( int i=0; i<winningSymbolPositions.Count; i++ )
        {
            Reel reel = reelSystem.reelsList[(int)winningSymbolPositions[i].x];
            Symbol symbol = reel.symbolList[(int)winningSymbolPositions[i].y];
            
            Bounds viewportBounds = reel.getViewportBounds();
            
            Vector3 symbolBounds = symbol.getSymbolBounds();
            Vector3 symbolPosition = symbol.getSymbolPosition();

            Vector2 symbolDimensions = new Vector2(reel.getSymbolWidth(), reel.getSymbolHeight());

            // Calculate the upper left corner of the rectangle.
            // Should be equal to - symbolDimensions/2 + symbolPosition.
            Vector3 p0 = new Vector3( symbolPosition.x-symbolDimensions.x/2, symbolPosition.y+symbolDimensions.y/2, symbolPosition.z - k_SquareWith3DOffset);

            float topLaneLimit = viewportBounds.center.y+viewportBounds.extents.y;
            if(topLaneLimit<p0.y)
            {
                p0.Set(p0.x, topLaneLimit, p0.z);
            }
            
            float bottomLaneLimit = viewportBounds.center.y-viewportBounds.extents.y;
            
            // Calcualte the bottom right corner of the rectangle
            // Should equal symbolDimensions/2 + symbolPosition.
            Vector3 p1 = new Vector3( symbolPosition.x+symbolDimensions.x/2, symbolPosition.y-symbolDimensions.y/2, symbolPosition.z-k_SquareWith3DOffset);
            if(p1.y<bottomLaneLimit)
            {
                p1.Set(p1.x, bottomLaneLimit, p1.z);
            }

            VectorLine squareLine = null;
            
            if((squareLine = m_LineDrawer.DrawSquare(p0, p1, col, lineWidth, false)) != null)
            {
                squareLine.vectorObject.transform.position += new Vector3(0, 0, -k_SquareWith3DOffset);
                allSquares.Add(squareLine);
            }
        }

        onLineShown.Invoke(i_WinLine);
    }

    /// <summary>
    /// Builds the payline drawn between and beyond the squares: a lead-in stub ending at the first
    /// symbol's left edge, one segment from each winning symbol's right edge to the next one's left
    /// edge, and a tail polyline that follows the payline definition to 20 units past the last
    /// column. All segments go into allSquares, so clearLine removes them with the squares.
    /// </summary>
    private void drawConnectingLines(List<Vector2> winningSymbolPositions,int winningLineNumber, Color col,float lineWidth)
    {
        //the middle of the connecting sides
        Vector3[] p;

        Reel reel;
        Symbol symbol;
        Vector3 symbolPos;
        // Segment endpoints use the reel system's shared symbol size, not each reel's own.
        Vector2 symbolDimensions = new Vector2(reelSystem.symbolWidth, reelSystem.symbolHeight);

        reel = reelSystem.reelsList[(int) winningSymbolPositions[0].x]; //first reel
        symbol = reel.symbolList[(int) winningSymbolPositions[0].y];
        symbolPos = symbol.sprite.transform.position;

        Vector3 lastSymbolPos = symbolPos;

        // The lead-in starts 20 units beyond half a symbol width to the left of the first symbol's
        // centre.
        var to = symbolPos.x - (reelSystem.symbolWidth/2 + 20);
        p = new[]
        {
            new Vector3(to, symbolPos.y, symbolPos.z),
            new Vector3(symbolPos.x - symbolDimensions.x/2, symbolPos.y, symbolPos.z)
        };

        allSquares.Add(m_LineDrawer.DrawLine(p,col,lineWidth));
        
        // Each iteration joins the right edge of symbol i to the left edge of symbol i+1, each at
        // the height of its own centre.
        for (int i = 0; i < winningSymbolPositions.Count-1; i++)
        {
            reel = reelSystem.reelsList[(int) winningSymbolPositions[i].x];
            symbol = reel.symbolList[(int) winningSymbolPositions[i].y];

            symbolPos = symbol.sprite.transform.position;

            Reel reel2 = reelSystem.reelsList[(int) winningSymbolPositions[i+1].x];
            Symbol symbol2 = reel2.symbolList[(int) winningSymbolPositions[i+1].y];

            Vector3 symbol2Pos = symbol2.sprite.transform.position;
            lastSymbolPos = symbol2Pos;

            p[0] = new Vector3(symbolPos.x + symbolDimensions.x/2, symbolPos.y, symbolPos.z);
            p[1] = new Vector3(symbol2Pos.x - symbolDimensions.x/2, symbol2Pos.y, symbol2Pos.z);
            p[0].z -= k_SquareWith3DOffset;
            p[1].z -= k_SquareWith3DOffset;
            allSquares.Add(m_LineDrawer.DrawLine(p,col,lineWidth));
        }
        // Tail example with 5 columns and 3 winning symbols: extraLines is 2, hitCount is 3 and
        // count is 4. This gives points at the last winner's right edge, payline columns 3 and 4,
        // and 20 units past column 4. When all 5 symbols win, hitCount clamps to 4 and count is 2,
        // so the tail runs from the right edge to beyond column 4.
        var extraLines = m_MachineTableDimensions.numOfColumns - winningSymbolPositions.Count;

        var hitCount = winningSymbolPositions.Count;
        hitCount = Mathf.Clamp(hitCount, 0, m_MachineTableDimensions.numOfColumns-1);
        int count = extraLines+2;
        var points = new List<Vector3>();
        var line = m_LineDefinitions.lines[winningLineNumber];
        for (int i = 0; i < count; i++)
        {
            symbolPos = reelSystem.reelsList[(int) line[hitCount].x].symbolList[(int) line[hitCount].y].sprite.transform.position;

            if (i == 0)
            {
                points.Add(new Vector3(lastSymbolPos.x + symbolDimensions.x/2, lastSymbolPos.y, lastSymbolPos.z-3));
            }
            else if (i == count-1)
            {
                var from = symbolPos.x + (reelSystem.symbolWidth/2 + 20);
                points.Add(new Vector3(from, symbolPos.y, symbolPos.z-3));
            }
            else
            {
                // With no unmatched columns, the middle step reuses the last winning position
                // instead of a payline column.
                if (extraLines == 0)
                    symbolPos = lastSymbolPos;
                
                symbolPos.z -= 3;
                points.Add(symbolPos);
                // Skipping the increment on the last middle step keeps hitCount on the final
                // column, which the end point then uses.
                if (i < count-2)
                    hitCount++;
            }
        }
        
        
        // Removes the middle point of a run that steps between rows two apart with row 1 in
        // between, so that run is drawn as one straight segment. Which index is removed depends on
        // how many columns the tail spans.
        if (extraLines == 3)
        {
            if (Math.Abs(line[1].y - line[3].y) == 2 && line[2].y == 1)
                points.RemoveAt(1);
            else if (Math.Abs(line[2].y - line[4].y) == 2 && line[3].y == 1)
                points.RemoveAt(2);
        }
        else if (extraLines == 2)
        {
           
                if (Math.Abs(winningSymbolPositions[2].y - line[4].y) == 2 && line[3].y == 1)
                    points.RemoveAt(1);
        }

        allSquares.Add(m_LineDrawer.DrawLine(points.ToArray(), col, lineWidth));
    }

    /// <summary>
    /// Every line and square currently uses the constant k_LineWidth.
    /// </summary>
    private float calculateLineWidth()
    {
        return k_LineWidth;
    }
    
    // Draw a line on the map with a given number and symbols along that line highlighted
    // selected with the offset and size modifier as needed
    private void showLine(int lineNumber, List<Vector2> i_WinLine, float duration)
    {
        // Each call shifts depth by 0.001 so successive lines do not sit at exactly the same z.
        m_Diff -= 0.001f;
        
        var col = m_LineDefinitions.m_LineColors[lineNumber];
        col.a = 0.8f;
        float lineWidth = calculateLineWidth();
        
        var iLine= m_LineDefinitions.lines[lineNumber];

        // Holds one point per column, plus a lead-in and a lead-out point 20 units beyond half a
        // symbol width outside the first and last columns.
        var linePoints3d = new Vector3[m_MachineTableDimensions.numOfColumns+2];
        
        for (var i = 0; i < m_MachineTableDimensions.numOfColumns; i++)
        {
            // Payline definitions give the reel index in x and the symbol index in y for each
            // column. Positions start at index 1 to leave room for the lead-in.
            linePoints3d[i+1] = reelSystem.reelsList[(int) iLine[i].x].symbolList[(int) iLine[i].y].sprite.transform.position;
        }   

        var from = linePoints3d[1].x -(reelSystem.symbolWidth/2 + 20);
        var to = linePoints3d[m_MachineTableDimensions.numOfColumns].x + (reelSystem.symbolWidth/2 + 20);
        
        linePoints3d[0] = new Vector3(from, linePoints3d[1].y, linePoints3d[1].z);
        linePoints3d[m_MachineTableDimensions.numOfColumns+1] = new Vector3(to, linePoints3d[m_MachineTableDimensions.numOfColumns].y, linePoints3d[m_MachineTableDimensions.numOfColumns].z);
        
        for (int i = 0; i < linePoints3d.Length; i++)
        {
            linePoints3d[i].z -= k_SquareWith3DOffset + m_Diff;
            
            var inverter = (lineNumber%2 == 0) ? 1: -1;
            linePoints3d[i].y += m_CurrentWidth * inverter;
        }
        
        // Only the animated branch adds to allLinesAnimated, so only calls with a null list count
        // toward onAnimationComplete.
        if(i_WinLine == null)
        {
            allLinesAnimated.Add(m_LineDrawer.startLineAnimation(linePoints3d, col, duration, m_MachineTAG));
        }
        else
        {
            allLinesNonAnimated.Add( m_LineDrawer.DrawLineForFirstShow(linePoints3d, col, calculateLineWidth(), duration) );
        }
        
        // Set by both branches; it is cleared by lineAnimationEnded once all animated lines
        // finish, or by clearLine.
        f_isDuringLineAnimation = true;
        
        m_CurrentWidth += 2.5f;
    }
    
    // Called when one line was done animating. If all the lines have been
    // animated, then signal that the animation is over by setting the
    // f_isDuringLineAnimation flag to false.
    private void lineAnimationEnded()
	{
		// Counts animation ends from the drawer until they equal the number of tracked animated
		// lines, then resets the counter for the next batch.
		m_DoneLines++;

		if( m_DoneLines == allLinesAnimated.Count )
		{
            if(onAnimationComplete!=null)
                onAnimationComplete();
            
            f_isDuringLineAnimation=false;
			m_DoneLines = 0;
		}
	}
    
    // Finish all running animation right away.
    public void finishLineAminationNow()
	{
		// Asks the drawer to jump each tracked animated line to its end state.
		foreach (var animatedLine in allLinesAnimated)
		{
			m_LineDrawer.finishLineAnimationNow(animatedLine);
		}
	}
    
    public void ShootCoinsFromClassicMachine(float duration, MonoBehaviour caller, bool withSound)
    {
        // Stored on the instance and read again after the wait, so a later call made before the
        // wait ends decides whether this run stops the sound.
        m_WithSound = withSound;
        caller.StartCoroutine(ShootCoinsUsingDuration(duration));
    }

    /// <summary>
    /// Plays a coin burst on the scene object named CoinAnimation by firing an Animator trigger
    /// chosen from the duration, then waits a fixed time.
    /// </summary>
    IEnumerator ShootCoinsUsingDuration(float duration)
    {
        const string TAG = "CoinAnimation";

        var coinShooterGO = GameObject.Find(TAG);
        var coinAnimator = coinShooterGO.GetComponent<Animator>();
        var source = coinShooterGO.GetComponent<AudioSource>();
        
        var triggerStr = "Pop_";
        float waitTime = 0;
        // Duration buckets: up to 2 seconds fires Pop_01 and waits 2, up to 4 fires Pop_02 and
        // waits 4, and anything longer fires Pop_03 and waits 6. For example, 3 seconds gives
        // Pop_02 and a 4-second wait.
        if(duration<=2)
        {
            triggerStr += "01";
            waitTime = 2;
        }
        else if (duration <= 4)
        {
            triggerStr += "02";
            waitTime = 4;
        }
        else
        {
            triggerStr += "03";
            waitTime = 6; 
        }
        
        if((m_WithSound))
            source.Play();

        coinAnimator.SetTrigger(triggerStr);
        yield return new WaitForSeconds(waitTime);
        
        if((m_WithSound)) 
            source.Stop();
    }
    
    public void BlinkPayTable(float duration, MonoBehaviour caller)
    {
        caller.StartCoroutine(BlinkTableAnimatoin(duration));
    }
    
    /// <summary>
    /// Blinks the pay table's sprite by tweening the material's _Tint alpha to 0 and back to 1,
    /// half a second each way, so each blink takes one second.
    /// </summary>
    IEnumerator BlinkTableAnimatoin(float duration)
    {
        const string TAG = "PayTable";
        var coinShooterGO = GameObject.Find(TAG);
        var spriteRendered = coinShooterGO.GetComponent<SpriteRenderer>();
        const float T_INTERVAL = 0.5f;
        
        // The duration is truncated to whole blinks: 2.7 gives 2 blinks, and anything under 1
        // gives none.
        int intervals = (int) (duration);
        
        for (int i = 0; i < intervals; i++)
        {
            var fadeConfig = new GoTweenConfig();
            fadeConfig.setEaseType(GoEaseType.SineIn);
            var fadeProperty = new ColorTweenProperty ("_Tint", new Color (1, 1, 1, 0));
            fadeConfig.addTweenProperty(fadeProperty);
            var fadeOut = new GoTween(spriteRendered.material, T_INTERVAL , fadeConfig);
            Go.addTween(fadeOut);
            yield return new WaitForSeconds(T_INTERVAL);

            var fadeInConfig = new GoTweenConfig();
            fadeInConfig.setEaseType(GoEaseType.SineIn);
            var fadeProperty2 = new ColorTweenProperty ("_Tint", new Color (1, 1, 1, 1));
            fadeInConfig.addTweenProperty(fadeProperty2);
            var fadeIn = new GoTween(spriteRendered.material, T_INTERVAL , fadeInConfig);
            Go.addTween(fadeIn);
            yield return new WaitForSeconds(T_INTERVAL);
        }
    }
}
