/*
 * Wraps a fixed-length array whose indexer raises DataChanged with the slot index when a write
 * changes the stored value.
 */
using System;

namespace ClassLib
{
  public class PropertyArray< T >
  {

    public delegate void dgDataChanged ( int index );
    public dgDataChanged DataChanged;

    private T[] data;
    public PropertyArray ( int length )
    {
      data = new T[ length ];
    }

    public T this[ int index ]
    {
      get
      {
        return data[ index ];
      }

      set
      {
        // A null slot is always overwritten and reported, even when null is written again.
        if ( ( data[ index ] == null ) || !( data[ index ].Equals ( value ) ) )
        {
          data[ index ] = value;
          if ( DataChanged != null )
            DataChanged ( index );
        }
      }
    }
    public void SetAll ( T value )
    {
      // Writes go through the indexer, so DataChanged fires once per changed slot.
      if ( data != null ) for ( int i = 0; i < data.Length; i++ ) this[ i ] = value;
    }
  }
}
