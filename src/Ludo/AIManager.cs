using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using JsonUtility = CasinoGames.JsonUtility;

namespace Ludo
{
    public class AIManager : MonoBehaviour
    {
        public static AIManager instance;
        ActionParameters actionParameters;
        private float[] actionProbability;

        private void Awake()
        {
            instance = this;
        }

        void Start()
        {
            // Initializing action state array size
            actionProbability = new float[System.Enum.GetNames(typeof(ActionStates)).Length];

            //Getting all parameters
            actionParameters = GetActionParamters();
        }

        /// <summary>
        /// Gives the moving piece, or null when nothing can move. It walks the situation lists in
        /// index order, so an earlier situation gets the first chance to be chosen. Each situation
        /// is taken with chance success/tries: stored 7 and 10 give 70.
        /// </summary>
        public TokenScript GetBestTokenToMove(MovableTokensData movableTokens, PlayerScript player, DiceNumber diceResult)
        {
            /*Calculating the probability of each actions happen and Choose the one action with higher proability to take
             * move the token acordingly
            */

            int stateCount = System.Enum.GetNames(typeof(ActionStates)).Length;


            // Stops before the last index, the normal-move list, which is handled after the loop
            // as the fallback.
            for (int i = 0; i < stateCount - 1; i++)
            {
                ///Making sure that having atleast one token in respected action state
                if (movableTokens.movableTokens[i].Count > 0)
                {
                    // probability of that state = Succcess in that action / total tryout to take that action
                    float probability = ((float)actionParameters.actions[i, 0] / (float)actionParameters.actions[i, 1]) * 100f;
                    // The integer Random.Range excludes its maximum, so it returns 0..99. A
                    // probability of 70 passes on 70 of the 100 values.
                    if (Random.Range(0, 100) < probability)
                    {
                        return movableTokens.movableTokens[i][Random.Range(0, movableTokens.movableTokens[i].Count)];
                    }
                }

            }

            // No situation was picked, so move the furthest-advanced piece among the normal moves.
            if (movableTokens.movableTokens[8].Count > 0)
            {
                TokenScript furthestToken = movableTokens.movableTokens[8][0];
                for (int i = 1; i < movableTokens.movableTokens[8].Count; i++)
                {
                    if (furthestToken.GetCurrentPos() < movableTokens.movableTokens[8][i].GetCurrentPos())
                    {
                        furthestToken = movableTokens.movableTokens[8][i];
                    }

                }

                return furthestToken;
            }


            return null;
        }

        /// <summary>
        /// Counts a try for every non-empty situation list and a success for each entry equal to
        /// the moved piece. A piece added once per nearby opponent piece counts once per entry, so
        /// its success can grow by more than one in a single move.
        /// </summary>
        public void LearnPlayerAction(MovableTokensData movableTokens, TokenScript movedToken)
        {
            //Increasing the state probabiltiy based on player result
            int stateCount = System.Enum.GetNames(typeof(ActionStates)).Length;

            for (int i = 0; i < movableTokens.movableTokens.Count; i++)
            {

                for (int j = 0; j < movableTokens.movableTokens[i].Count; j++)
                {
                    if (movedToken == movableTokens.movableTokens[i][j])
                    {
                        // Index 0 holds successes and index 1 holds tries, the same layout used by
                        // GetActionParamters.
                        actionParameters.actions[i, 0]++;
                    }
                }

                if (movableTokens.movableTokens[i].Count > 0)
                {
                    actionParameters.actions[i, 1]++;
                }

            }

        }


        /// <summary>
        /// Builds one list per ActionStates value, in that order. A piece can sit in several lists,
        /// and in the same list more than once.
        /// </summary>
        public MovableTokensData GetTokenStats(PlayerScript player, DiceNumber diceResult)
        {
            /*
            Token Status is id of state that defines state of movable tokens and collects that 
            token to their repected list for decision making

            0-EnterAble,
            1-KillAbleWithDice,
            2-HomeStretch,
            3-FleeFromHome,
            4-StopPointNearHome,
            5-StopPoint,
            6-FleeFromKillZone,
            7-KillAble,
            8-NormalMove
             */

            // Serve no other purpose so can be change startaccording to testing
            int diceValue = (int)diceResult + 1;
            // Opponent pieces closer than this many cells count as near, for both capture and
            // flee.
            int maxLookDistance = 8;
            // With 57 as the finish, a remaining distance below 7 means the piece is at most 6
            // cells from the end.
            int distanceToDynamicStop = 7;

            MovableTokensData movableData = new MovableTokensData();
            movableData.movableTokens = new List<List<TokenScript>>();

            // The list count follows the enum, so the fixed indices 0..8 below need the enum to
            // have at least nine values.
            int stateCount = System.Enum.GetNames(typeof(ActionStates)).Length;

            // loop for creating token status list in our movable data variable and creating list according 
            // to number of state generated
            for (int i = 0; i < stateCount; i++)
            {
                movableData.movableTokens.Add(new List<TokenScript>());
            }

            PlayerScript[] otherPlayers = InGameManager.instance.GetAllPlayers();


            // main loop for deciding movable tokens 
            foreach (TokenScript token in player.GetAllTokens())
            {
                // Position 0 is the start base, where a piece can only leave on a six.
                if (token.GetCurrentPos() == 0)
                {
                    //Getting all tokens that can enter in board
                    if (diceResult == DiceNumber.SIX)
                    {
                        movableData.movableTokens[0].Add(token);
                        // A piece that can enter is also a normal move, so the fallback can still
                        // choose it.
                        movableData.movableTokens[8].Add(token);
                    }
                }
                else if (token.IsInHomeLane())
                {
                    // Getting all tokens that can reach home stretch
                    if (token.GetCurrentPos() + diceValue <= 57)
                    {
                        movableData.movableTokens[8].Add(token);
                        // The move must land exactly on 57 to finish. A larger throw puts the
                        // piece in no list at all.
                        if (token.GetCurrentPos() + diceValue == 57)
                        {
                            movableData.movableTokens[2].Add(token);
                        }
                    }
                }
                else
                {
                    //Adding try for normal move
                    movableData.movableTokens[8].Add(token);
                    //Getting all tokens that can land in stop cell like star or safezone
                    if (token.IsOnStopPoint(token.GetCurrentPos() + diceValue))
                    {
                        //Getting all tokens that can cross in home lane soon
                        if ((57 - token.GetCurrentPos()) < distanceToDynamicStop)
                        {
                            movableData.movableTokens[4].Add(token);
                        }
                        //Getting all tokens that have just approch to enter into home lane
                        else
                        {
                            movableData.movableTokens[5].Add(token);
                        }
                    }

                    //finding tokens for flee and kill also
                    for (int i = 0; i < otherPlayers.Length; i++)
                    {
                        //Opponent loop for getting opponent tokens and findout
                        // that which token is close up or on dist with our token 
                        //for flee or eliminateion
                        if (otherPlayers[i] != null && otherPlayers[i].GetPlayerData().userId != player.GetPlayerData().userId)
                        {
                            // Opponent pieces on a stop cell cannot be captured, so they take no
                            // part in either check.
                            foreach (TokenScript opponetToken in otherPlayers[i].GetAllTokens())
                            {
                                if (!opponetToken.IsOnStopPoint())
                                {
                                    /* Looping through exntire board and see that which position is close up with each other tokens as per dice roll*/
                                    /* Getting kill able stat and kill able with dice roll stat*/
                                    int tokenDistance = GetTokenDistance(token, opponetToken);

                                    // This is the forward distance from our piece to the opponent.
                                    // 0 means the same cell and -1 means not on the shared track.
                                    if (tokenDistance > 0)
                                    {
                                        //Getting Token which can be killed by dice itself
                                        if (tokenDistance == diceValue)
                                        {
                                            movableData.movableTokens[1].Add(token);
                                        }
                                        //Getting all tokens that close up in that tokens to get a eliminate
                                        else if (tokenDistance < maxLookDistance)
                                        {
                                            movableData.movableTokens[7].Add(token);
                                        }
                                    }


                                    /* Looping through exntire board and see that which position is close up with each other tokens as per dice roll*/
                                    /* Getting flee stat and flee from home stat*/
                                    int threatDistance = GetTokenDistance(opponetToken, token);
                                    //Getting tokens that are fleeable
                                    if (threatDistance > 0 && threatDistance < maxLookDistance)
                                    {
                                        movableData.movableTokens[6].Add(token);

                                        //Getting highly-fleeable tokens from home
                                        if ((57 - token.GetCurrentPos()) < distanceToDynamicStop)
                                        {
                                            movableData.movableTokens[3].Add(token);
                                        }
                                    }

                                }

                            }

                        }
                    }

                }



            }

            return movableData;
        }

        /// <summary>
        /// Gives the forward cells from one piece to the other around the 52-cell loop. From 50 to
        /// 3 gives -47 + 52 = 5. It returns -1 when either piece has a negative global position.
        /// </summary>
        public int GetTokenDistance(TokenScript fromToken, TokenScript toToken)
        {
            /* Looping through exntire board and see that which position is close up with each other by simply
             using absolute distance b/w their global pos*/

            if (fromToken.GetGlobalPos() >= 0 && toToken.GetGlobalPos() >= 0)
            {
                int dist = toToken.GetGlobalPos() - fromToken.GetGlobalPos();
                if (dist < 0)
                {
                    // 52 is no of cells in exntire board
                    dist += GameConstant.TOTAL_GLOBAL_POS;
                }
                return dist;
            }
            // Returning negative one for invalid state
            return -1;
        }

        /// <summary>
        /// Loads the learned counts from PlayerPrefs. If none are stored, it seeds every situation
        /// with 10 tries and writes the seed at once.
        /// </summary>
        ActionParameters GetActionParamters()
        {

            /*Getting Action parameter saving all the probability and succcess and fail state of each action
             * evaluating them and Trying to find best probability and biasing other AI result toward that action
             * by increasing the success chance and decreasing the fail chance
             */

            ActionParameters actionParameters = new ActionParameters();

            int actionStateCount = System.Enum.GetNames(typeof(ActionStates)).Length;

            actionParameters.actions = new int[actionStateCount, 2];


            // geting dictionry data
            string parameterString = PlayerPrefs.GetString(PrefsKey.AIData.ToString());

            if (!string.IsNullOrEmpty(parameterString))
            {
                // The stored data replaces the whole object, including the array sized just above.
                actionParameters = JsonUtility.ParseIntoObject<ActionParameters>(parameterString);
            }
            else
            {
                // Index 0 is success count and index 1 is total tries

                //EnterAbleTokenScore
                actionParameters.actions[0, 1] = 10;
                // Seeds are success out of 10, for example 7 of 10 for a nearby capture and 1 of
                // 10 for fleeing.
                actionParameters.actions[0, 0] = 10;

                //KillAbleToken with dice
                actionParameters.actions[1, 1] = 10;
                actionParameters.actions[1, 0] = 10;

                //HomeStretchToken
                actionParameters.actions[2, 1] = 10;
                actionParameters.actions[2, 0] = 10;

                //KillAbleToken without dice
                actionParameters.actions[7, 1] = 10;
                actionParameters.actions[7, 0] = 7;

                //FleeableTokenAsFleeFromKill
                actionParameters.actions[6, 1] = 10;
                actionParameters.actions[6, 0] = 1;


                //FleeFromHomeToken
                actionParameters.actions[3, 1] = 10;
                actionParameters.actions[3, 0] = 8;

                //StopPointToken
                actionParameters.actions[5, 1] = 10;
                actionParameters.actions[5, 0] = 5;

                //StopPointNearHomeToken
                actionParameters.actions[4, 1] = 10;
                actionParameters.actions[4, 0] = 8;


                //NormalMove
                actionParameters.actions[8, 1] = 10;
                actionParameters.actions[8, 0] = 5;



                PlayerPrefs.SetString(PrefsKey.AIData.ToString(), JsonUtility.ParseIntoString(actionParameters));
            }

            return actionParameters;
        }


        /// <summary>
        /// Learned counts are kept only in memory until this is called.
        /// </summary>
        public void WriteActionParametrs()
        {
            PlayerPrefs.SetString(PrefsKey.AIData.ToString(), JsonUtility.ParseIntoString(actionParameters));
        }


        /// <summary>
        /// Gives a relative score, not a percentage. It is the sum of piece positions plus bonuses:
        /// +5 in the home lane, +2 more at 57, +2 on a stop cell. It adds viewRadius-distance for a
        /// capturable opponent ahead and subtracts it for a threat behind. An opponent 3 cells
        /// ahead adds 8-3=5.
        /// </summary>
        public int GetWinningProbabilityPoint(PlayerScript player)
        {
            /* This method returns the probability point of bb given player that how much chance do they possess to win the current  game 
             * situation
             */

            // intially 0
            int winingProbabilityPoint = 0;
            // width of opponent token view
            int viewRadius = 8;

            // These lists are shared across all of the player's pieces, so each opponent cell is
            // scored once per call. It is credited only to the first of our pieces that reaches
            // it.
            List<int> evaluatedKillAbleTokens = new List<int>();
            List<int> evaluatedFleeAbleTokens = new List<int>();


            PlayerScript[] otherPlayers = InGameManager.instance.GetAllPlayers();
            foreach (TokenScript token in player.GetAllTokens())
            {
                // Just adding token current pos to win probabilitu point
                // as more previliged point we have more probability to win we have based on inverse logic
                winingProbabilityPoint += token.GetCurrentPos();

                // Extra point and some basic arithmatic operation for high win probability factor
                if (token.GetCurrentPos() != 0)
                {
                    // Giving 5 point more for player that are playing game in home streatch cz they are only four left behind
                    // to meet finishing line
                    if (token.IsInHomeLane())
                    {
                        winingProbabilityPoint += 5;

                        // If player is in finishing line 
                        //then it got an extra extra point to show the wining probability
                        if (token.GetCurrentPos() >= 57)
                        { 
                            winingProbabilityPoint += 2;
                        }
                    }
                    else
                    {
                        // Adding 2 more point if player stand on special position like sof cell or star cell
                        if (token.IsOnStopPoint())
                        {
                            winingProbabilityPoint += 2;
                        }

                        //Looping over other playersa to get their tokens state
                        for (int i = 0; i < otherPlayers.Length; i++)
                        {
                            if (otherPlayers[i] != null && otherPlayers[i].GetPlayerData().userId != player.GetPlayerData().userId)
                            {
                                foreach (TokenScript opponetToken in otherPlayers[i].GetAllTokens())
                                {

                                    // Opponent pieces still in base, at position 0, are ignored.
                                    if (opponetToken.GetCurrentPos() > 0 )
                                    {
                                        // Adding killabilaity factor if other player or one token of that player is in our access
                                        // view radius
                                        if (!IsValueExist(evaluatedKillAbleTokens, opponetToken.GetGlobalPos()) && !opponetToken.IsOnStopPoint())
                                        {
                                            evaluatedKillAbleTokens.Add(opponetToken.GetGlobalPos());

                                            int tokenDistance = GetTokenDistance(token, opponetToken);

                                            if (tokenDistance > 0 && tokenDistance < viewRadius)
                                            {
                                                winingProbabilityPoint += (viewRadius - tokenDistance);
                                            }
                                        }

                                        // Our pieces on a stop cell take no threat penalty.
                                        if (!token.IsOnStopPoint() && !IsValueExist(evaluatedFleeAbleTokens, opponetToken.GetGlobalPos()))
                                        {
                                            evaluatedFleeAbleTokens.Add(opponetToken.GetGlobalPos());

                                            // Subtracting fleeability factor if other player or one token of that player is in our access
                                            // view radius and not standing on star or safecell
                                            int tokenDistance = GetTokenDistance(opponetToken, token);
                                            //Getting tokens that are fleeable
                                            if (tokenDistance > 0 && tokenDistance < viewRadius)
                                            {
                                                winingProbabilityPoint += -(viewRadius - tokenDistance);
                                            }

                                        }
                                    }


                                }
                            }

                        }
                    }

                }

            }


            return winingProbabilityPoint;
        }

        /// <summary>
        /// This is a linear scan, which is enough for the few cells tracked here.
        /// </summary>
        bool IsValueExist(List<int> listToCheck, int valueToCheck)
        {
            for (int i = 0; i < listToCheck.Count; i++)
            {
                if (listToCheck[i] == valueToCheck)
                {
                    return true;
                }
            }

            return false;

        }

    }

    [System.Serializable]
    public class ActionParameters
    {
        public int[,] actions;
    }

    [System.Serializable]
    public class MovableTokensData
    {
        public List<List<TokenScript>> movableTokens;
    }
}
