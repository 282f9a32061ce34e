/*
 * Display labels for the seven character growth stats, in fixed order.
 */
using UnityEngine;

namespace def
{
    public class defCharacter
    {
        public static readonly string[] GROWTH_TEXT =
        {
            "撃剣成長", "銃術成長", "防御成長", "医術成長", "学識成長", "俊敏成長", "命運成長"
        };
    }
}
