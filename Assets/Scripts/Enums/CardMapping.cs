/*
 * Builds a fixed table of 52 CardAssociation entries when CardMapping is first accessed. Each
 * entry links a card name, a texture resource name and a byte Number. Setting ImageName loads the
 * texture at once, so all 52 textures are loaded during that first access. The entries run in suit
 * blocks of 13 (clubs, diamonds, hearts, spades), two to ace within each block. This makes Number
 * equal to suitIndex * 13 + rankIndex and also equal to the entry's index in CardsList.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Enums
{
    public static class CardMapping
    {
        /// <summary>
        /// Runs once, before the first use of any CardMapping member. Each object initializer
        /// assigns ImageName, which triggers a Resources.Load call per card.
        /// </summary>
        static CardMapping()
        {
            // Worked example of the Number layout: TenOfDiamonds is in suit block 1 at rank index
            // 8, so 1 * 13 + 8 = 21, and CardsList[21] is that entry.
            CardsList = new List<CardAssociation>
            {
                new CardAssociation { CardName = "TwoOfClubs", ImageName = "c2", Number = 0 },
                new CardAssociation { CardName = "ThreeOfClubs", ImageName = "c3", Number = 1 },
                new CardAssociation { CardName = "FourOfClubs", ImageName = "c4", Number = 2 },
                new CardAssociation { CardName = "FiveOfClubs", ImageName = "c5", Number = 3 },
                new CardAssociation { CardName = "SixOfClubs", ImageName = "c6", Number = 4 },
                new CardAssociation { CardName = "SevenOfClubs", ImageName = "c7", Number = 5 },
                new CardAssociation { CardName = "EightOfClubs", ImageName = "c8", Number = 6 },
                new CardAssociation { CardName = "NineOfClubs", ImageName = "c9", Number = 7 },
                new CardAssociation { CardName = "TenOfClubs", ImageName = "c10", Number = 8 },
                new CardAssociation { CardName = "JackOfClubs", ImageName = "cj", Number = 9 },
                new CardAssociation { CardName = "QueenOfClubs", ImageName = "cq", Number = 10 },
                new CardAssociation { CardName = "KingOfClubs", ImageName = "ck", Number = 11 },
                new CardAssociation { CardName = "AceOfClubs", ImageName = "ca", Number = 12 },
                new CardAssociation { CardName = "TwoOfDiamonds", ImageName = "d2", Number = 13 },
                new CardAssociation { CardName = "ThreeOfDiamonds", ImageName = "d3", Number = 14 },
                new CardAssociation { CardName = "FourOfDiamonds", ImageName = "d4", Number = 15 },
                new CardAssociation { CardName = "FiveOfDiamonds", ImageName = "d5", Number = 16 },
                new CardAssociation { CardName = "SixOfDiamonds", ImageName = "d6", Number = 17 },
                new CardAssociation { CardName = "SevenOfDiamonds", ImageName = "d7", Number = 18 },
                new CardAssociation { CardName = "EightOfDiamonds", ImageName = "d8", Number = 19 },
                new CardAssociation { CardName = "NineOfDiamonds", ImageName = "d9", Number = 20 },
                new CardAssociation { CardName = "TenOfDiamonds", ImageName = "d10", Number = 21 },
                new CardAssociation { CardName = "JackOfDiamonds", ImageName = "dj", Number = 22 },
                new CardAssociation { CardName = "QueenOfDiamonds", ImageName = "dq", Number = 23 },
                new CardAssociation { CardName = "KingOfDiamonds", ImageName = "dk", Number = 24 },
                new CardAssociation { CardName = "AceOfDiamonds", ImageName = "da", Number = 25 },
                new CardAssociation { CardName = "TwoOfHearts", ImageName = "h2", Number = 26 },
                new CardAssociation { CardName = "ThreeOfHearts", ImageName = "h3", Number = 27 },
                new CardAssociation { CardName = "FourOfHearts", ImageName = "h4", Number = 28 },
                new CardAssociation { CardName = "FiveOfHearts", ImageName = "h5", Number = 29 },
                new CardAssociation { CardName = "SixOfHearts", ImageName = "h6", Number = 30 },
                new CardAssociation { CardName = "SevenOfHearts", ImageName = "h7", Number = 31 },
                new CardAssociation { CardName = "EigthOfHearts", ImageName = "h8", Number = 32 },
                new CardAssociation { CardName = "NineOfHearts", ImageName = "h9", Number = 33 },
                new CardAssociation { CardName = "TenOfHearts", ImageName = "h10", Number = 34 },
                new CardAssociation { CardName = "JackOfHearts", ImageName = "hj", Number = 35 },
                new CardAssociation { CardName = "QueenOfHearts", ImageName = "hq", Number = 36 },
                new CardAssociation { CardName = "KingOfHearts", ImageName = "hk", Number = 37 },
                new CardAssociation { CardName = "AceOfHearts", ImageName = "ha", Number = 38 },
                new CardAssociation { CardName = "TwoOfSpades", ImageName = "s2", Number = 39 },
                new CardAssociation { CardName = "ThreeOfSpades", ImageName = "s3", Number = 40 },
                new CardAssociation { CardName = "FourOfSpades", ImageName = "s4", Number = 41 },
                new CardAssociation { CardName = "FiveOfSpades", ImageName = "s5", Number = 42 },
                new CardAssociation { CardName = "SixOfSpades", ImageName = "s6", Number = 43 },
                new CardAssociation { CardName = "SevenOfSpades", ImageName = "s7", Number = 44 },
                new CardAssociation { CardName = "EightOfSpades", ImageName = "s8", Number = 45 },
                new CardAssociation { CardName = "NineOfSpades", ImageName = "s9", Number = 46 },
                new CardAssociation { CardName = "TenOfSpades", ImageName = "s10", Number = 47 },
                new CardAssociation { CardName = "JackOfSpades", ImageName = "sj", Number = 48 },
                new CardAssociation { CardName = "QueenOfSpades", ImageName = "sq", Number = 49 },
                new CardAssociation { CardName = "KingOfSpades", ImageName = "sk", Number = 50 },
                new CardAssociation { CardName = "AceOfSpades", ImageName = "sa", Number = 51 }
            };
        }
        /// <summary>
        /// Has a public setter, so assigning a new list replaces the whole table for every caller.
        /// </summary>
        public static List<CardAssociation> CardsList { get; set; }
    }

    /// <summary>
    /// One card's name, texture resource name, loaded texture and table number.
    /// </summary>
    public class CardAssociation
    {
        public CardAssociation()
        {
        }
        /// <summary>
        /// Position of the card in the table, from 0 to 51.
        /// </summary>
        public byte Number { get; set; }
        private string _imageName;

        public string ImageName
        {
            get { return _imageName; }
            // Loads the texture as a side effect of the assignment. Resources.Load returns null
            // when no resource has that name, which leaves ImageTexture null.
            set
            {
                _imageName = value;
                ImageTexture = Resources.Load<Texture>(_imageName);
            }

        }

        public string CardName { get; set; }

        /// <summary>
        /// Can also be set directly, and then it no longer matches ImageName.
        /// </summary>
        public Texture ImageTexture { get; set; }
    }
}
