/*
 * Keeps pools of inactive GameObjects so food and snake segments are reused instead of created
 * each time. Awake publishes the instance through the static current field and fills the pools.
 * Each snake prefab gets its own list, keyed by the prefab's transform name. A spawn method
 * returns the first inactive pooled object, or creates and pools a new one when none is free. The
 * object comes back still inactive, so the caller must activate it; otherwise the next call
 * returns the same object. Net snakes, area food and props are instantiated directly and are not
 * pooled.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game
{
    public class PoolManager : MonoBehaviour
    {

        public static PoolManager current;
        public GameObject singleNetFood;
        public GameObject areaNetFood;
        public GameObject netSnake;
        public GameObject foodPrefab;
        public GameObject snakeBodyPrefab;
        public GameObject snakeHeadPrefab;
        public GameObject[] snakePrefab;
        public GameObject[] propPrefab;
        /// <summary>
        /// Maps each prefab's transform name to its prefab; ClientInit fills it, and it gives
        /// PoolSnakeBody the source object for new segments.
        /// </summary>
        private Dictionary<string, GameObject> snakePrefabPools = new Dictionary<string, GameObject>();
        private Dictionary<string, List<GameObject>> snakeBodyPools = new Dictionary<string, List<GameObject>>();

        public List<GameObject> clientFoods = new List<GameObject>();
        public List<GameObject> clientSnakeBody = new List<GameObject>();
        public List<GameObject> clientSnakeHead = new List<GameObject>();
        // Use this for initialization
        void Awake()
        {
            current = this;
            ClientInit();
        }

        /// <summary>
        /// Pooled food is parented under this manager. clearFood and spawnFood only scan
        /// clientFoods, so every food instance must pass through here.
        /// </summary>
        private GameObject PoolFood()
        {
            var go = Instantiate<GameObject>(foodPrefab);
            go.SetActive(false);
            clientFoods.Add(go);
            go.transform.parent = transform;

            return go;
        }

        /// <summary>
        /// prefabName must be a key that ClientInit registered, or the dictionary lookup throws.
        /// Segments created here after startup are not given a parent.
        /// </summary>
        private GameObject PoolSnakeBody(string prefabName)
        {
            var go = Instantiate<GameObject>(snakePrefabPools[prefabName]);
            go.SetActive(false);
            snakeBodyPools[prefabName].Add(go);
            return go;
        }

        private GameObject PoolSnakeHead()
        {
            var go = Instantiate<GameObject>(snakeHeadPrefab);
            go.SetActive(false);
            clientSnakeHead.Add( go );
            return go;
        }

        public GameObject spawnNetSnake()
        {
            return Instantiate<GameObject>(netSnake);
        }

        public GameObject spawnAreaNetFood()
        {
            return Instantiate<GameObject>(areaNetFood);
        }

        /// <summary>
        /// Called by name through InvokeRepeating. It hides active food whose FoodImpl has no
        /// parent and leaves food that has a parent alone.
        /// </summary>
        private void clearFood()
        {
            for(int i = 0; i < clientFoods.Count; i++)
            {
                var food = clientFoods[i];
                if (food.activeSelf)
                {
                    if (food.GetComponent<FoodImpl>().parent == null)
                        food.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Linear scan: the cost grows with pool size, and a new segment is created only when all
        /// pooled ones are active.
        /// </summary>
        public GameObject spawnSnakeBody(string prefabName)
        {
            var bodyList = snakeBodyPools[prefabName];
            for(int i = 0; i < bodyList.Count; i++)
            {
                if (bodyList[i].activeSelf == false)return bodyList[i];
            }
            
            return PoolSnakeBody(prefabName);
        }

        public GameObject spawnFood()
        {
            for(int i = 0; i < clientFoods.Count; i++)
            {
                if (clientFoods[i].activeSelf == false)return clientFoods[i];
            }

            return PoolFood();
        }

        /// <summary>
        /// The enum's integer value indexes propPrefab directly, so the order of propPrefab in the
        /// Inspector must match the order of PropType values.
        /// </summary>
        public GameObject spawnProp(PropType propType)
        {
            return Instantiate<GameObject>(propPrefab[(int) propType]);
        }

        public void ClientInit()
        {
            // clearFood first runs one second after start, then every two seconds.
            InvokeRepeating("clearFood", 1, 2);
            // 初始化蛇的Pool
            GameObject SnakeBodyHandler = GameObject.FindGameObjectWithTag("SnakeBodyHandler");
            for (int i = 0; i < snakePrefab.Length; i++)
            {
                // Two prefabs with the same transform name make Dictionary.Add throw and stop the
                // rest of initialisation.
                snakePrefabPools.Add(snakePrefab[i].transform.name, snakePrefab[i]);
                snakeBodyPools.Add(snakePrefab[i].transform.name, new List<GameObject>());
            }

            foreach (string skinName in snakePrefabPools.Keys)
            {
                // The exact name gets the large 1000-segment pool. A name containing "Head" gets
                // 5, and every other skin gets 500.
                if (skinName.Equals("SnakeBody"))
                {
                    for (int i = 0; i < 1000; i++)
                    {
                        var body = PoolSnakeBody(skinName);
                        body.transform.SetParent(SnakeBodyHandler.transform);
                    }
                }
                else if (skinName.Contains("Head"))
                {
                    for (int i = 0; i < 5; i++)
                    {
                        var head = PoolSnakeBody(skinName);
                        head.transform.SetParent(SnakeBodyHandler.transform);
                    }
                }
                else
                {
                    for (int i = 0; i < 500; i++)
                    {
                        var body = PoolSnakeBody(skinName);
                        body.transform.SetParent(SnakeBodyHandler.transform);
                    }
                }
            }

            // One thousand food objects are preallocated, all inactive and under this manager.
            for (int i = 0; i < 1000; i++)
                PoolFood();
        }
    }
}
