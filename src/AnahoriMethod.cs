/*
 * Carves a maze into a width × height grid by recursive backtracking. From a cell it tries the
 * four directions in random order, jumps two cells, and carves both the target and the cell
 * between when the target is in range and still EMPTY. New arrays start at 0, which equals
 * Map.EMPTY.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class AnahoriMethod{

	private int width;
	private int height;
	private int[,] cells;
		
	public int[,] GetCells(int width,int height,int startX,int startY){
		this.width = width;
		this.height = height;
		cells = new int[width, height];
		Dig (startX,startY);
		return cells;
	}

	void Dig(int x,int y){
		cells [x, y] = Map.NODE;
		var directions = new List<Vector2>(){
			new Vector2(-1, 0), new Vector2(1, 0), new Vector2(0, -1), new Vector2(0, 1)
		};
		// Sorting by fresh Guids shuffles the directions.
		directions = directions.OrderBy(d => Guid.NewGuid()).ToList();

		foreach (var d in directions){
			int dirX = (int)d.x;
			int dirY = (int)d.y;
			// 移動方向×２の位置を調べて範囲外なら無視
			int tx = x + dirX * 2;
			int ty = y + dirY * 2;
			if (OutOfRange(tx, ty)){
				continue;
			}
			// 掘り済みだったら無視
			if (cells[tx, ty] != Map.EMPTY){
				continue;
			}
			// 移動方向×１も掘る
			cells[x + dirX, y + dirY] = Map.NODE;
			Dig(tx, ty);
		}

	}
	private bool OutOfRange(int x, int y){
		if (x < 0 || x >= width){
			return true;
		}
		if (y < 0 || y >= height){
			return true;
		}
		return false;
	}
}
