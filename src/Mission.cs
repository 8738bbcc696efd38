/*
 * Holds mission data as a ScriptableObject made of Rules, each listing Missions and drop items.
 * GetRule picks the first rule whose item-count range contains the given count; otherwise it picks
 * a random rule by index. A rule then supplies a random mission and a drop-item lottery.
 * GetFarDoorNum and GetMissionNo scan every mission of every rule in array order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Rule {
    [Serializable]
    public class Mission {
        public int enemyDistance;       // 追い抜きボスkm
        public int targetTime;
        public float targetTimeRange;   // 早発遅発秒
        // 終了ドア
        public int DoorNum() {
            // Integer division maps targetTime to a door number, for example 12 / 5 + 1 = 3 and 4
            // / 5 + 1 = 1.
            return targetTime / 5 + 1;
        }
    }
    public int itemNumMin;
    public int itemNumMax;
    public EnemyType enemyType;
    public Mission[] missions;
    public float dropItemRate;
    public DropItem[] dropItems;

    public Mission GetMission() {
        return missions[UnityEngine.Random.Range(0, missions.Length)];
    }
    public DropItem ?LotDropItem(DropItem[] holdItems, int rank) {
        // A roll above dropItemRate gets a second chance that depends on rank. Rank is clamped to
        // 0..4. At rank 0 the 1.0 entry is never below Random.value, so the item is never refused.
        // For example, rate 0.3 and a roll of 0.5 at rank 2 need a second roll of at most 0.6.
        if (dropItemRate < UnityEngine.Random.value) {
            float[] rangeTable = { 1.0f, 0.85f, 0.6f, 0.3f, 0.15f };
            rank = Mathf.Clamp(rank,0, rangeTable.Length - 1);
            if(rangeTable[rank] < UnityEngine.Random.value) {
                return null;
            }
        }
        List<DropItem> list = new List<DropItem>(dropItems);
        foreach(var hold_item in holdItems) {
            // RemoveAll drops every copy of each held item, so an item the player already holds
            // can't be drawn.
            list.RemoveAll((i) => i == hold_item);
        }
        // Returns null when every drop item is already held or dropItems is empty.
        if(list.Count <= 0)  return null;
        return list[UnityEngine.Random.Range(0, list.Count)];
        
    }
}
public class Mission : ScriptableObject {
    public Rule[] rules;
    public int randRuleMin;
    public int randRuleMax;
    public Rule GetRule(int itemNum) {
        foreach(var rule in rules) {
            if(itemNum >= rule.itemNumMin && itemNum <= rule.itemNumMax) {
                return rule;
            }
        }
        // The +1 makes randRuleMax inclusive, because the int overload of Random.Range excludes
        // its upper bound.
        return rules[UnityEngine.Random.Range(randRuleMin,randRuleMax + 1)];
    }

    public int GetFarDoorNum() {
        // Stays -1 when no rule has any mission.
        int num = -1;
        foreach(var rule in rules) {
            foreach (var mission in rule.missions) {
                int rule_num = mission.DoorNum();
                if (num < rule_num) num = rule_num;
            }
        }
        return num;
    }

    // No取得
    public int GetMissionNo(Rule.Mission mission) {
        // Numbering is 1-based and runs across all rules in order. For example, the first mission
        // of the second rule, after a first rule with 3 missions, is No 4. 9999 means the mission
        // object wasn't found.
        int no = 1;
        foreach (var rule in rules) {
            foreach (var mission_item in rule.missions) {
                if (mission_item == mission) {
                    return no;
                }
                no++;
            }
        }
        return 9999;
    }
}
