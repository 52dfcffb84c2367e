/*
 * Two static helpers for random orderings built on UnityEngine.Random: a full shuffle of the
 * indices 0 to length-1, and a draw of distinct integers from a range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public static class GameHelper{
    /// <summary>
    /// 随机数洗牌算法
    /// </summary>
    public static int[] RandomTheNum(int length)
    {
        int[] indexArr = new int[length];
        for (int i = 0; i < length; i++)
        {
            indexArr[i] = i;
        }
        // Fisher-Yates: each step swaps position j with a random position from 0 to j, so for
        // length 3 the result is one of the six orders of 0, 1 and 2 with equal chance.
        for (int j = indexArr.Length - 1; j > 0; j--)
        {
            // 随机产生肯能的下标
            int ran = Random.Range(0,j + 1);
            //元素交换
            int temp = indexArr[j];
            indexArr[j] = indexArr[ran];
            indexArr[ran] = temp;
        }
        return indexArr;
    }

    /****
     * 随机数不重复的解决方案
     * 这个的效果貌似不是很好，尤其是对于一些本身数据量比较小的queue
     * @param {number} start
     * @param {number} end
     * @param {number} count 返回的随机数的数量
     * @return {array} arr 返回包含随机数的数组
     */
    public static List<int> RandomList (int start , int end , int count) {
        List<int> arr =  new List<int>();
        while (true) {
            // End is exclusive, so (0, 5, 3) yields three distinct values from 0 to 4. Count must
            // not exceed end minus start, or no new value can be added and the loop does not exit.
            int temp = Random.Range(start, end);
            //如果该数字在arr中存在则不添加
            if (arr.Contains(temp) == false) {
                //不存在则添加到arr
                arr.Add(temp);
            }

            if (arr.Count >= count) break;
        }
        return arr;
    }
}
