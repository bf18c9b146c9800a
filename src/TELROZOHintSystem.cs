/*
 * Groups the board's selectable tiles into chains of adjacent tiles of the same type. GetBestHint
 * first lists the positions of every normal, uninfected tile. It then repeatedly takes the first
 * remaining position and flood-fills from that tile through same-type selectable neighbours. Each
 * chain's positions are stored in possibles and removed from the shared pool. clue records which
 * tiles the current chain has already visited.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DBTypes;

/// <summary>
/// This class sorts the selectable tiles on the board into chains of matching tiles
/// </summary>
public class TELROZOHintSystem : MonoBehaviour
{
    /// <summary>
    /// One position list per chain pass, including the empty lists from passes that found nothing.
    /// </summary>
    private List<List<MPosition>> possibles;
    /// <summary>
    /// Pool of positions not yet assigned to a chain; each chain pass consumes it.
    /// </summary>
    private List<MPosition> all_positions;
    /// <summary>
    /// Tiles visited by the current chain; reset at the start of each pass.
    /// </summary>
    private List<TELROZOTile> clue;

    /// Collects the chains of matching tiles on the board
    public List<TELROZOTile> GetBestHint()
    {
        IsolateAvailableTiles();
        FetchAllChainCombos();
        return null;
    }

    private void IsolateAvailableTiles()
    {
        this.all_positions = new List<MPosition>();
        TELROZOTile tile;
        TELROZOTile[,] grid = TELROZOJewelsPanel.grid;
        int c1 = grid.GetLength(0);
        int c2 = grid.GetLength(1);
        for (int c = 0; c < c1; c++)
        {
            for (int r = 0; r < c2; r++)
            {
                tile = grid[c, r];
                // Skips empty cells, infected tiles and any tile whose type is not NORMAL.
                if (null == tile || tile.isInfected || tile.tile_type.TileType != TILES.eTileType.NORMAL)
                {
                    continue;
                }
                this.all_positions.Add(new MPosition(tile.grid_index_col, tile.grid_index_row));
            }
        }
    }

    private void FetchAllChainCombos()
    {
        this.possibles = new List<List<MPosition>>();

        // Each pass removes at least one pool entry or clears the pool, so the loop ends.
        while (0 < this.all_positions.Count)
        {
            FetchAClueChain();
        }
    }
    private void FetchAClueChain()
    {
        this.clue = new List<TELROZOTile>();
        List<MPosition> positions = new List<MPosition>();
        // The list is added before any checks, so early returns still leave an empty entry in
        // possibles.
        this.possibles.Add(positions);
        // clue chain existing smaller than min tiles count will just trigger on eof loop
        if (this.all_positions.Count < DB.GAMEDATA[0].MinTiles)
        {
            this.all_positions.Clear();
            return;
        }

        TELROZOTile mainTile = TELROZOJewelsPanel.grid[all_positions[0].col, all_positions[0].row];

        if (null == mainTile || mainTile.isSpecial)
        {
            this.all_positions.RemoveAt(0);
            return;
        }
        int clue_count = 0;

        // The main tile is not put into clue first, so a neighbour's recursion can reach back to
        // it and record its position.
        _FetchAChain(ref clue_count, mainTile, ref positions);
        if (0 == positions.Count)
        {
            // When nothing was found, only the starting position is dropped, so the next pass
            // begins at the following tile.
            this.all_positions.RemoveAt(0);
        }

        for (int i = 0; i < positions.Count; i++)
        {
            this.all_positions.Remove(positions[i]);
        }
    }

    private void _FetchAChain(ref int count, TELROZOTile tile, ref List<MPosition> positions)
    {
        List<TELROZOTile> neighbors = tile.SurroundingTiles();
        List<TELROZOTile> cleanNeighbors = new List<TELROZOTile>();

        if (0 == neighbors.Count)
        {
            return;
        }

        foreach (TELROZOTile neighbor in neighbors)
        {
            if (TELROZOJewelsPanel.Instance.ValidateTileAsSelectable(neighbor))
            {
                // A neighbour joins only if it is selectable, has the same tile type and has not
                // been visited in this chain.
                if (neighbor.tile_type == tile.tile_type && !this.clue.Contains(neighbor))
                {
                    cleanNeighbors.Add(neighbor);
                }
            }
        }
        count += cleanNeighbors.Count;
        foreach (TELROZOTile neighbor in cleanNeighbors)
        {
            if (!this.clue.Contains(neighbor))
            {
                for (int p = 0; p < this.all_positions.Count; p++)
                {
                    if (all_positions[p].col == neighbor.grid_index_col && all_positions[p].row == neighbor.grid_index_row)
                    {
                        // Only positions still in the pool are recorded, so tiles claimed by an
                        // earlier chain are visited but not listed again.
                        positions.Add(this.all_positions[p]);
                        break;
                    }
                }
                this.clue.Add(neighbor);
                // Recursion depth grows with chain length, one call per newly visited tile.
                _CountClueChain(ref count, neighbor, ref positions);
            }
        }
    }

    private void _CountClueChain(ref int count, TELROZOTile tile, ref List<MPosition> positions)
    {
        List<TELROZOTile> neighbors = tile.SurroundingTiles();
        List<TELROZOTile> cleanNeighbors = new List<TELROZOTile>();

        // no neighbors? then there's nothing to process.
        if (0 == neighbors.Count)
        {
            return;
        }

        /// clean up list and ignore detached tiles
        foreach (TELROZOTile neighbor in neighbors)
        {
            if (TELROZOJewelsPanel.Instance.ValidateTileAsSelectable(neighbor))
            {
                if (neighbor.tile_type == tile.tile_type && !this.clue.Contains(neighbor))
                {
                    cleanNeighbors.Add(neighbor);
                }

            }
        }

        // Adds the number of new matching neighbours found at this step to the running count.
        count += cleanNeighbors.Count;
        foreach (TELROZOTile neighbor in cleanNeighbors)
        {
            if (!this.clue.Contains(neighbor))
            {
                for (int p = 0; p < this.all_positions.Count; p++)
                {
                    if (all_positions[p].col == neighbor.grid_index_col && all_positions[p].row == neighbor.grid_index_row)
                    {
                        positions.Add(this.all_positions[p]);
                        break;
                    }
                }
                this.clue.Add(neighbor);
                this._CountClueChain(ref count, neighbor, ref positions);
            }
        }
    }

    private void AssignPointsValue()
    {
        foreach (TELROZOTile p in this.clue)
        {
            p.clue_counter += 1;

            if (null != p.tileAbove && this.clue.Contains(p.tileAbove))
            {
                p.tileAbove.clue_counter += 1;
            }
            if (null != p.tileAboveLeft && this.clue.Contains(p.tileAboveLeft))
            {
                p.tileAboveLeft.clue_counter += 1;
            }
            if (null != p.tileAboveRight && this.clue.Contains(p.tileAboveRight))
            {
                p.tileAboveRight.clue_counter += 1;
            }
            if (null != p.tileBefore && this.clue.Contains(p.tileBefore))
            {
                p.tileBefore.clue_counter += 1;
            }
            if (null != p.tileAfter && this.clue.Contains(p.tileAfter))
            {
                p.tileAfter.clue_counter += 1;
            }

            if (null != p.tileBelowLeft && this.clue.Contains(p.tileBelowLeft))
            {
                p.tileBelowLeft.clue_counter += 1;
            }
            if (null != p.tileBelow && this.clue.Contains(p.tileBelow))
            {
                p.tileBelow.clue_counter += 1;
            }
            if (null != p.tileBelowRight && this.clue.Contains(p.tileBelowRight))
            {
                p.tileBelowRight.clue_counter += 1;
            }
        }
    }

    private void ReorderClue()
    {
        int min = int.MaxValue;
        TELROZOTile start = null;

        for (int i = 0; i < this.clue.Count; i++)
        {
            if (this.clue[i].clue_counter < min)
            {
                start = this.clue[i];
                min = start.clue_counter;
            }
        }
        List<TELROZOTile> new_clue = new List<TELROZOTile>();
        TELROZOTile current = start;

        int ctr = 0;
        int max = this.clue.Count;

        while (this.clue.Count > 0 && ctr++ < max && null != current)
        {
            new_clue.Add(current);
            this.clue.Remove(current);
            current = current.LowestSurroundingClue(this.clue);
        }
        this.clue = new_clue;
        foreach (TELROZOTile p in this.clue)
        {
            UnityEngine.Debug.LogWarning(p.name + " has points value " + p.clue_counter);
        }

    }

}
