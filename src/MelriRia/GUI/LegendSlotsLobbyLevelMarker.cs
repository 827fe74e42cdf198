/*
 * Lays out a row of meter ticks along a spline built in Awake from the GoDummyPath nodes, then
 * fills a share of them matching where a level sits between a minimum and a maximum. SetRange must
 * come before SetLevel for the fill to reflect real bounds; with both left at zero, every tick
 * shows empty.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia.GUI
{
  [RequireComponent( typeof( GoDummyPath ) )]
  public class LegendSlotsLobbyLevelMarker : MonoBehaviour
  {
		public int _numOfMarkerTicks;
    public GameObject _markerTickPrefab;
    public GameObject _markerTicksGroup;

		private List<GameObject>    _markerTicks;
    private GoSpline            _markerPathSpline;

    private int _minLevel;
    private int _maxLevel;

    //=======================================
    //===  PreDefindes
    //=======================================
    private void Awake()
    {
      GoDummyPath goPath  = GetComponent< GoDummyPath >();
      Vector3[]   nodes   = goPath.nodes;

      _markerPathSpline = new GoSpline( nodes, false );
      _markerPathSpline.buildPath();

      _markerTicks = new List< GameObject >();
      // Ticks sit at evenly spaced fractions starting at zero, so 4 ticks land at 0, 0.25, 0.5 and
      // 0.75 of the path and none at its end.
      float    tickStep       = 1.0f / (_numOfMarkerTicks);

      for( int tickCount = 0; tickCount < _numOfMarkerTicks; ++tickCount )
      {
        float    percent        = (tickCount * tickStep);
        Vector3  onPathPosition = _markerPathSpline.getPointOnPath( percent );

        GameObject tick = Instantiate(_markerTickPrefab, onPathPosition, Quaternion.identity);
        tick.transform.parent = _markerTicksGroup.transform;

        Vector3 tickPosition = tick.transform.position;
        // The tick keeps its spline x and y but takes the group's depth.
        tickPosition.z                = _markerTicksGroup.transform.position.z;
        tick.transform.position       = tickPosition;

        _markerTicks.Add( tick );
      }
    }

		// Use this for initialization
		void Start()
  {
			
		}
		
		// Update is called once per frame
		void Update()
  {
			
		}

    public void SetRange( int minLevel, int maxLevel )
    {
      _minLevel = minLevel;
      _maxLevel = maxLevel;
    }

    public void SetLevel( int level )
    {
      if( _markerTicks.Count == 0 )
        return;

      //=======================================
      //===  Calculate Percent of Range
      //=======================================
      float rangePercent = 0;
      if(( level >= _minLevel ) &&
         ( _maxLevel > _minLevel ))
      {
        // For a range of 10 to 20 and level 15 this gives 0.5; a level below the minimum, or a
        // range with no width, leaves it at 0.
        rangePercent = (level - _minLevel) / ((float)(_maxLevel - _minLevel));
      }


      //=======================================
      //===  Increment
      //=======================================
      int numTicks      = (int)(rangePercent * _markerTicks.Count);

      for( int tickCount = 0; tickCount < _markerTicks.Count; ++tickCount )
      {
        tk2dSprite tick = _markerTicks[ tickCount ].GetComponent< tk2dSprite >();

        if( tickCount < numTicks )
          tick.SetSprite( "Carousel_Orbit_Meter_Fill" );
        else
          tick.SetSprite( "Carousel_Orbit_Meter_Empty" );
      }
    }
	}
}
