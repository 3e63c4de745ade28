/*
 * Holds the game's sprites and player prefabs in inspector-filled lists and an atlas, and looks
 * them up by index, by sprite name or by atlas key.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.U2D;
using UnityEngine.UI;

public class ImageMgr : SingletonMonoBehaviour<ImageMgr> {
	[SerializeField] public List<Sprite> acts;
	[SerializeField] public SpriteAtlas acts2;
	[SerializeField] public List<Sprite> talents;
	[SerializeField] public List<Sprite> weapons;
	[SerializeField] public List<Sprite> gears;
	[SerializeField] public List<GameObject> players;
	[SerializeField] public List<Sprite> playerIcons;

	public Sprite FindActByString(string img) {
		return acts2.GetSprite(img);
	}
		
	public Sprite FindAct(int id) {
		// Act ids are 1-based, unlike the other index lookups. With 10 sprites, id 11 prints a
		// message and falls back to acts[0].
		int i = id - 1;
		if (acts.Count <= i) { 
			print("Not found ActImage ID:" + i);
			return acts[0];
		}
		return acts[i];
	}

	public Sprite FindTalent(int id) {
		if (talents.Count <= id) {
			print("Not found ID:" + id);
			return talents[0];
		}
		return talents[id];
	}

	public Sprite FindWeapon(string title) {
		// Matches the sprite name exactly and returns null when none matches.
		return weapons.FirstOrDefault(z => z.name.Equals(title));
	}

	public Sprite FindGear(string title) {
		return gears.FirstOrDefault(z => z.name.Equals(title));
	}

	public GameObject FindPlayer(int id) {
		if (players.Count <= id) {
			print("Not found ID:" + id);
			return players[0];
		}
		return players[id];
	}

	public Sprite FindPlayerIcon(int id) {
		if (playerIcons.Count <= id) {
			print("Not found ID:" + id);
			return playerIcons[0];
		}
		return playerIcons[id];
	}

	public int GenPlayerAvatorId {
		get {
			// The int overload of Range excludes the max, so each read yields a new index from 0
			// to players.Count - 1.
			return UnityEngine.Random.Range(0, players.Count);
		}
	}
}
