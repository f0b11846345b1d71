/*
 * Generates ten random maps for each land in mapCreator and writes each one to a text file under
 * Assets/Resources/Maps/<land name>. Awake runs a fixed pipeline over shared per-map arrays. Lakes
 * and rivers go into groundTypes, then grid is seeded from those cells and records every blocked
 * cell. Mountains, the player spot, cleared paths, fruit trees and decoration are then placed into
 * environmentTypes while claiming grid. Placement picks the least occupied block with
 * GetOccupationInfo and GetFreeSurface, then a random free cell inside it, and saving turns ground
 * types into tile codes by matching 3x3 neighbourhood masks and lists objects by type.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Script.Map
{
    public class MapGenerator : MonoBehaviour
    {
        public MapCreator mapCreator;
        
        [Header("Size")]
        public int height;
        public int width;
        
        /// <summary>
        /// True marks a cell that nothing else may be placed on. It starts as a copy of the lake
        /// and river cells and gains each placed footprint.
        /// </summary>
        private bool[,] grid;
        /// <summary>
        /// Per-cell ground: 0 plain, 1 lake or river, 2 dirt. Carved paths and smoothing can reset
        /// cells to 0.
        /// </summary>
        private int[,] groundTypes;
        /// <summary>
        /// Per-cell object, stored only at the footprint centre: 0 none, 1 mountain, then 2 + food
        /// index for fruit trees, then decoration types after those.
        /// </summary>
        private int[,] environmentTypes;
        private int amountOfEnvironmentObjects;

        private Land land;
        
        /// <summary>
        /// Returns the occupancy weight of one cell for a footprint of the given size;
        /// GetOccupationInfo sums these weights per block.
        /// </summary>
        private delegate int IsPlaceOccupied(int x, int y, int size = 0);

        private StreamWriter stream;

        /// <summary>
        /// Nine-bit neighbourhood patterns for non-lake ground, tried by SmoothTerrain. The row and
        /// column of the best match form the tile code, and combinationW is the table used for lake
        /// and river cells.
        /// </summary>
        private readonly int[][] combination = new []
        {
            new[]{186, 184, 152, 507},
            new[]{186, 178, 176, 510},     
            new[]{186, 058, 050, 447},     
            new[]{186, 154, 026, 255} 
        };
        
        private readonly int[][] combinationW = new []
        {
            new[]{186, 504, 216, 507},
            new[]{186, 438, 432, 510},     
            new[]{186, 063, 054, 447},     
            new[]{186, 219, 027, 255} 
        };
        
        /// <summary>
        /// Base tile code per ground type, multiplied by the type itself: type 0 gives 0, type 1
        /// gives 1, type 2 gives 14.
        /// </summary>
        private readonly int[] terrainAddition = {0, 1, 7};
        
        /// <summary>
        /// Blocked-cell counts per block while CreateFruitTrees runs, which let GetFreeSurface skip
        /// nearly full blocks; null at all other times.
        /// </summary>
        private int[,] array;

        private int playerPositionX, playerPositionY;

        /// <summary>
        /// Tuning values for the placement steps. They are static, and SetVariables overwrites
        /// Jezioro.ilosc and Rzeka.ilosc for each land before its maps are made.
        /// </summary>
        private static class Dekoracja
        {
            public static int rozmiarBloku = 4;
            public static float procentPokryciaBloku = 0.07f;
        }
        
        private static class Roslina
        {
            public static int rozmiarBloku = 16;
            public static int ilosc = 60;
        }
        
        private static class PasmoGorskie
        {
            public static int maksymalnyRozmiar = 4;
            public static int minimalnyRozmiar = 1;
            public static float startowePrawdopodobienstwoLuki = 0.1f;
            public static float krokowePrawdopodobienstwoLuki = 0.2f;
            public static int rozmiarBloku = 16;
            public static int ilosc = 5;
        }
        

        private static class Jezioro
        {
            public static int ilosc = 5;
            public static int minimalnyPoziomyRozmiar = 5;
            public static int maksymalnyPoziomyRozmiar = 15;
            public static int rozmiarBloku = 16;
        }

        private static class Rzeka
        {
            public static int ilosc;
            public static int maksymalnaDlugoscOdcinka = 7;
            public static int minimalnaDlugoscOdcinka = 3;
        }
        
        private void Awake()
        {
            for (int j = 0; j < mapCreator.lands.Length; j++)
            {
                land = mapCreator.lands[j];
                
                SetVariables(land.Name);
                
                if (!Directory.Exists("Assets/Resources/Maps/" + land.Name))
                {
                    Directory.CreateDirectory("Assets/Resources/Maps/" + land.Name);
                }
                    
                // groundTypes, grid and environmentTypes are recreated for each of the ten maps of
                // a land.
                for (int i = 0; i < 10; i++)
                {
                    groundTypes = new int[width,height];

                    // Rivers start from an existing lake cell, so lakes must come first, and at
                    // least one lake cell must exist or CreateRivers keeps searching.
                    CreateLakes();
                    CreateRivers();
                    
                    // grid is built only after lakes and rivers, so those cells block every later
                    // placement.
                    grid = new bool[width, height];
                    for (int x = 0; x < width; x++)
                    for (int y = 0; y < height; y++)
                        grid[x, y] = groundTypes[x, y] == 1;
            
                    environmentTypes = new int[width,height];
                    // Order matters: mountains claim space first, the player needs a free 5x5
                    // spot, ClearPath carves routes from the player through anything in the way,
                    // and trees and decoration then fill what remains.
                    CreateMountainRanges();
                    SetPlayerPosition();
                    ClearPath();
                    CreateFruitTrees();
                    CreateDecoration();
                    CreateDirt();
                    // File layout: player x and y, then width and height, then one tile code per
                    // line, then the environment groups; values on one line are tab-separated.
                    stream = File.CreateText("Assets/Resources/Maps/" + land.Name + "/" + i + ".txt");

                    WriteArgs(playerPositionX, playerPositionY);
                    WriteArgs(width, height);

                    SaveTerrain();
                    SaveEnvironment();
                    
                    stream.Close();
                }
            }
        }

        
        /// <summary>
        /// Desert lands get 4 lakes and 1 river; all others get 8 lakes and 3 rivers.
        /// </summary>
        void SetVariables(string name)
        {
            switch (name)
            {
                case "Desert":
                    Jezioro.ilosc = 4;
                    Rzeka.ilosc = 1;
                    break;
                default:
                    Jezioro.ilosc = 8;
                    Rzeka.ilosc = 3;
                    break;
            }
        }
        
        /// <summary>
        /// Chooses a block whose summed occupancy equals the lowest among usable blocks. With array
        /// set, blocks that are 80% blocked or more are unusable; for example, blockSize 16 gives a
        /// limit of (int)(256 * 0.8) = 204. Blocks are drawn at random up to 10001 times, and if
        /// none qualifies, the last draw is returned and a log line is written.
        /// </summary>
        void GetFreeSurface(int blockSize, out int x, out int y, IsPlaceOccupied operation, int size = 0)
        {
            GetBlocksSize(blockSize, out var blockHeight, out var blockWidth);
            
            var occupation = GetOccupationInfo(blockSize, operation, size);

            var min = int.MaxValue;
            int blockFullValue = (int)(blockSize * blockSize * .8f);
            for (var i = 0; i < blockWidth; i++)
            for (var j = 0; j < blockHeight; j++)
                if (array == null || array[i, j] < blockFullValue)
                    min = Mathf.Min(min, occupation[i, j]);


            int attempt;
            for (attempt = 0; ; attempt++)
            {
                x = Random.Range(0, blockWidth);
                y = Random.Range(0, blockHeight);

                if (occupation[x, y] <= min && (array == null || array[x, y] < blockFullValue))
                    break;
                
                if(attempt >= 10000)
                    break;
            }
            
            if(attempt >= 10000)
                Debug.Log("!!!!!!!!!!!!!!!!!!\t\t" + min + "\t\t" + (array == null));
        }

        /// <summary>
        /// Sums the per-cell weights into blocks by integer division. width and height must be
        /// multiples of blockSize, or edge cells index past the result array.
        /// </summary>
        int[,] GetOccupationInfo(int blockSize, IsPlaceOccupied operation, int size = 0)
        {
            GetBlocksSize(blockSize, out var blockHeight, out var blockWidth);

            var result = new int[blockWidth, blockHeight];
            
            for (var i = 0; i < width; i++)
            for (var j = 0; j < height; j++)
                result[i / blockSize, j / blockSize] += operation(i, j, size);
            
            return result;
        }
        
        void GetBlocksSize(int blockSize, out int blockHeight, out int blockWidth)
        {
            blockHeight = height / blockSize;
            blockWidth = width / blockSize;
        }

        /// <summary>
        /// Checks the square of side 2*(size/2)+1 centred on the cell. Any blocked or off-map cell
        /// returns (1 + 2*size)^2, otherwise the result is 0. Example: size 3 checks 3x3 and
        /// returns 49, size 0 checks one cell and returns 1, size 4 checks 5x5 and returns 81.
        /// </summary>
        private int IsEnvironmentOccupied(int x, int y, int size = 0)
        {  
            int n = size / 2;
            
            for (var i = -n; i <= n; i++)
            for (var j = -n; j <= n; j++)
                if (IsOutOfRange(x + i, y + j) || grid[x + i, y + j])
                    return (1 + size * 2)*(1 + size * 2);

            return 0;
        }
        
        /// <summary>
        /// Counts fruit trees and decoration (types above 1), but not mountains.
        /// </summary>
        private int IsFoodOccupied(int x, int y, int size = 0)
        {
            return (environmentTypes[x, y] > 1).ToInt();
        }

        private int IsGroundOccupied(int x, int y, int size = 0)
        {
            return (groundTypes[x, y] == 1).ToInt();
        }
        
        /// <summary>
        /// Groups the positions of each positive value under the value minus one, so mountains (1)
        /// are saved under key 0 and the first fruit type under key 1. Zero cells are left out.
        /// </summary>
        Dictionary<int, List<Vector2Int>> Convert(int[,] array)
        {
            var transformedTable = new Dictionary<int, List<Vector2Int>>();
            
            for (var i = 0; i < array.GetLength(0); i++)
            for (var j = 0; j < array.GetLength(1); j++)
            {
                var value = array[i, j];
                if (value-- <= 0) 
                    continue;

                if (!transformedTable.ContainsKey(value))
                    transformedTable.Add(value, new List<Vector2Int>());

                transformedTable[value].Add(new Vector2Int(i, j));
            }

            transformedTable.OrderBy(o => o.Key);
            
            return transformedTable;
        }
        
        /// <summary>
        /// Fills 4x4 blocks. The cap is floor(16 * 0.07) = 1, and each block's count starts at its
        /// number of blocked cells, so only blocks with no blocked cell receive a decoration. Such
        /// a block has 16 free cells, so the retry loop ends.
        /// </summary>
        private void CreateDecoration()
        {
            int idx = 2 + land.food.Length;
            
            int blockSize = Dekoracja.rozmiarBloku;
            var occupation = GetOccupationInfo(blockSize, IsEnvironmentOccupied);
            var maxObjectsPerBlock = Mathf.FloorToInt(blockSize * blockSize * Dekoracja.procentPokryciaBloku);

            for (var i = 0; i < occupation.GetLength(0); i++)
            for (var j = 0; j < occupation.GetLength(1); j++)
                while (occupation[i, j]++ < maxObjectsPerBlock)
                {
                    int x, y;
                    
                    do
                    {
                        x = Random.Range(i * blockSize, (i + 1) * blockSize);
                        y = Random.Range(j * blockSize, (j + 1) * blockSize);
                    } while (IsEnvironmentOccupied(x, y).ToBool());
                    
                    SetEnvironmentType(x, y, idx + Random.Range(0, land.environment.Length), 0);
                }
        }
        
        /// <summary>
        /// Places 60 fruit trees. Block fullness is measured once, before any tree is placed. Each
        /// tree goes into a random non-full 16x16 block holding the fewest trees and decorations,
        /// then onto a random free cell in that block.
        /// </summary>
        private void CreateFruitTrees()
        {
            int blockX, blockY;

            var amountOfFruitTrees = Roslina.ilosc;
            int blockSize = Roslina.rozmiarBloku;
            array = GetOccupationInfo(blockSize, IsEnvironmentOccupied);
            while (amountOfFruitTrees-- > 0)
            {
                GetFreeSurface(blockSize, out blockX, out blockY, IsFoodOccupied);

                int x, y;
                do
                {
                    x = Random.Range(blockX * blockSize, (blockX + 1) * blockSize);
                    y = Random.Range(blockY * blockSize, (blockY + 1) * blockSize);
                } while (IsEnvironmentOccupied(x, y).ToBool());
                
                SetEnvironmentType(x, y, 2 + Random.Range(0, land.food.Length), 0);
            }

            // Reset so that later GetFreeSurface calls ignore the fullness limit.
            array = null;
        }
        
        /// <summary>
        /// Lays out a diamond of mountains spaced mountainSize apart. n is 1 to 3 because the upper
        /// bound of Random.Range is exclusive. Columns run along x from -n to n, and the column
        /// half-height h rises until the centre column and then falls. Example with n = 2: the
        /// columns hold 1, 3, 5, 3 and 1 spots.
        /// </summary>
        private void CreateMountainRange(int startX, int startY, int mountainSize)
        {
            float chanceOfGap = PasmoGorskie.startowePrawdopodobienstwoLuki;
            int h = 0;

            int n = Random.Range(PasmoGorskie.minimalnyRozmiar, PasmoGorskie.maksymalnyRozmiar);
            
            for (var j = -n; j <= n; j++)
            {
                for (int i = -h; i <= h; i++)
                {
                    // Spacing by the footprint width (3) means neighbouring mountains touch
                    // without overlapping; blocked or off-map spots are skipped by
                    // SetEnvironmentType.
                    int x = startX + j * mountainSize;
                    int y = startY + i * mountainSize;
                    // The gap chance runs 0.1, 0.3, 0.5, 0.7, 0.9, 1.1 across the columns, and
                    // Random.value never exceeds 1. So from the sixth column on every spot is
                    // skipped, and ranges thin out toward positive x.
                    if (Random.value > chanceOfGap)
                        SetEnvironmentType(x, y, 1, mountainSize);
                }

                if (j < 0)
                    h++;
                else
                    h--;

                chanceOfGap += PasmoGorskie.krokowePrawdopodobienstwoLuki;
            }

        }
        
        /// <summary>
        /// Places five ranges, each centred on a random cell with a free 3x3 area inside the least
        /// occupied 16x16 block. Blocks are weighted 49 per cell whose 3x3 neighbourhood is
        /// blocked.
        /// </summary>
        private void CreateMountainRanges()
        {
            int blockX, blockY;
            int mountainSize = 3;
            var amountOfRanges = PasmoGorskie.ilosc;
            int blockSize = PasmoGorskie.rozmiarBloku;
            while (amountOfRanges-- > 0)
            {                
                GetFreeSurface(blockSize, out blockX, out blockY, IsEnvironmentOccupied, mountainSize);
                
                int x, y;
                do
                {
                    x = Random.Range(blockX * blockSize, (blockX+1) * blockSize);
                    y = Random.Range(blockY * blockSize, (blockY+1) * blockSize);
                } while (IsEnvironmentOccupied(x, y, mountainSize).ToBool());
                
                CreateMountainRange(x, y, mountainSize);
            }
        }

        /// <summary>
        /// Does nothing unless the whole footprint is on the map and free, which also keeps the
        /// grid writes below in range. Size 3 marks a 3x3 area and size 0 marks one cell.
        /// </summary>
        private void SetEnvironmentType(int x, int y, int type, int size)
        {
            if (IsEnvironmentOccupied(x, y, size).ToBool())
                return;

            size /= 2;
            for (var i = -size; i <= size; i++)
            for (var j = -size; j <= size; j++)
                grid[x + i, y + j] = true;
            
            environmentTypes[x, y] = type;

            amountOfEnvironmentObjects++;
        }

        /// <summary>
        /// Makes the map edge reachable from the player. n is the inset from the corners,
        /// width*height/1024, so a 64x64 map gives n = 4 and range = (64 - 8) / 4 = 14. Each side,
        /// from one inset corner to the next, is sampled in steps of 56 / 14 = 4 cells. The step
        /// must land exactly on the next corner or the walk never stops, and the map area must be
        /// at least 1024.
        /// </summary>
        public void ClearPath()
        {
            int n = width * height / 1024;
            int range = (width - n * 2) / n;

            Vector2Int player = new Vector2Int(playerPositionX, playerPositionY);
            Vector2Int[] start = new Vector2Int[4]
            {
                new Vector2Int(n, n), new Vector2Int(n, height - n),
                new Vector2Int(width - n, height - n), new Vector2Int(width - n, n)
            };

            for (int i = 0; i < 4; i++)
            {
                Vector2Int meta = start[(i + 1) % 4];
                Vector2Int step = meta - start[i];
                step.Set(step.x / range, step.y / range);

                Vector2Int next = start[i];
                List<Vector2Int> listaS = new List<Vector2Int>();
                while (next != meta)
                {
                    // Test mode only walks free cells. Unreachable samples are collected, and one
                    // of them is chosen to get a carved path.
                    if (!FindPath(player, next, true))
                        listaS.Add(next);
                    next += step;
                }

                if (listaS.Count > 0)
                    FindPath(player, listaS[Random.Range(0, listaS.Count)], false);
            }
        }

        /// <summary>
        /// Best-first search over four-neighbour moves. The frontier lives in four parallel lists
        /// kept sorted by score: the distance to the target, plus the distance from the start, plus
        /// 100 per blocked cell crossed so far. Cells are marked visited when queued, so each one
        /// enters only once. lista records expanded cells in order, listaTworca holds the index of
        /// each one's parent in lista, and wska is the index of the cell being expanded.
        /// </summary>
        public bool FindPath(Vector2Int poczatek, Vector2Int cel, bool test)
        {
            List<Vector2Int> lista = new List<Vector2Int>();
            List<int> listaTworca = new List<int>();
            List<Vector2Int> current = new List<Vector2Int>();
            List<float> listaWsp = new List<float>();
            List<int> listaPoprz = new List<int>();
            List<int> listaDodWsp = new List<int>();
            int wska = 0;

            bool[,] odwiedzone = new bool[width,height];

            Vector2Int[] movement = new Vector2Int[]
            {Vector2Int.up, Vector2Int.down, Vector2Int.right, Vector2Int.left};
            current.Add(poczatek);
            listaWsp.Add(0);
            listaPoprz.Add(0);
            listaDodWsp.Add(0);
            odwiedzone[poczatek.x, poczatek.y] = true;

            int count = 0;
            while (true)
            {
                if (0 >= current.Count)
                {
                    // The frontier ran out without reaching the target; the result is true only if
                    // fewer than 15 cells were expanded.
                    return count < 15;
                }

                Vector2Int this_po = current[0];
                lista.Add(this_po);
                listaTworca.Add(listaPoprz[0]);
                int dodWsp = listaDodWsp[0];

                current.RemoveAt(0);
                listaWsp.RemoveAt(0);
                listaPoprz.RemoveAt(0);
                listaDodWsp.RemoveAt(0);

                if (this_po == cel)
                {
                    if (!test)
                        SciezkaWytyczenie(lista, listaTworca, wska, poczatek, cel);
                    return true;
                }

                for (var i = 0; i < 4; i++)
                {
                    var new_po = this_po + movement[i];

                    // In test mode blocked cells are never entered; otherwise they are allowed,
                    // but each one adds 100 to the cost.
                    if (IsOutOfRange(new_po.x, new_po.y) || test && grid[new_po.x, new_po.y] || odwiedzone[new_po.x, new_po.y])
                        continue;

                    int wsp = dodWsp + grid[new_po.x, new_po.y].ToInt() * 100;

                    float noweWsp = Vector2Int.Distance(new_po, cel) + Vector2Int.Distance(new_po, poczatek) + wsp;

                    // A negative result is the complement of the insertion point, which keeps all
                    // four lists sorted in step.
                    int indexx = listaWsp.BinarySearch(noweWsp);
                    if (indexx < 0)
                        indexx = ~indexx;

                    current.Insert(indexx, new_po);
                    listaWsp.Insert(indexx, noweWsp);
                    listaPoprz.Insert(indexx, wska);
                    listaDodWsp.Insert(indexx, wsp);

                    odwiedzone[new_po.x, new_po.y] = true;
                }

                wska += 1;
                count++;
            }
        }

        /// <summary>
        /// Walks parent indices back from the target to the start. At each path cell it clears the
        /// three cells x-1 to x+1 on row y+1: it unblocks grid, removes any object and turns lake
        /// or river ground into 0. The start cell is not cleared, because the loop ends on reaching
        /// it.
        /// </summary>
        void SciezkaWytyczenie(List<Vector2Int> lista, List<int> listaTworca, int id, Vector2Int start, Vector2Int meta)
        {
            var next = meta;
            do
            {
                for (int i = -1; i < 2; i++)
                    for (int j = 1; j < 2; j++)
                    {
                        int x = next.x + i;
                        int y = next.y + j;

                        if (IsOutOfRange(x, y))
                            continue;

                        grid[x, y] = false;
                        environmentTypes[x, y] = 0;
                        if (groundTypes[x, y] == 1)
                            groundTypes[x, y] = 0;
                    }

                id = listaTworca[id];
                next = lista[id];
            } while (next != start);
        }

        private void Save()
        {
        }

        /// <summary>
        /// Writes each group as a line holding the key and count, followed by one line per
        /// position.
        /// </summary>
        private void SaveEnvironment()
        {
            var result = Convert(environmentTypes);
            
            foreach (var key in result.Keys)
            {
                WriteArgs(key, result[key].Count);
                foreach (var o in result[key])
                    WriteArgs(o.x, o.y);
            }
        }

        /// <summary>
        /// Smoothing restarts from the first cell whenever SmoothTerrain erases a patch, since that
        /// changes neighbourhoods that were already coded. It ends after a pass in which every cell
        /// succeeds. Codes are stored at x * height + y and written one per line in that order.
        /// </summary>
        private void SaveTerrain()
        {
            var result = new int[width * height];

            var smoothed = false;
            while (!smoothed)
            {
                smoothed = true;
                for (int x = 0; x < width && smoothed; x++)
                for (int y = 0; y < height && smoothed; y++)
                    if (!SmoothTerrain(x, y, result))
                        smoothed = false;
            }

            FixWater(result);

            foreach (var type in result)
                Write(type);
        }
        
        /// <summary>
        /// Scatters width*height/24 patches, which is 170 on a 64x64 map. Each patch is a 3x3 brush
        /// around a random plain cell, and it turns only plain cells into dirt.
        /// </summary>
        private void CreateDirt()
        {
            int numbers = width*height / 24;
            for (int i = 0; i < numbers; i++) 
            {
                int a, b;
                do
                {
                    a = Random.Range(0, width);
                    b = Random.Range(0, height);
                } while (groundTypes[a, b] != 0);

                for (int j = -1; j < 2; j++)
                for (int k = -1; k < 2; k++)
                    if (!IsOutOfRange(a + j, b + k) && groundTypes[a + j, b + k] == 0)
                        groundTypes[a + j, b + k] = 2;
            }
        }

        /// <summary>
        /// Draws a lake of toX columns, 5 to 14. Each column covers rows span to height-1 from the
        /// start, painted with a 3x3 brush, so the lake reaches one cell further on every side. The
        /// local height shadows the map height here. Wider lakes start shallower: toX 14 allows 1
        /// to 4 rows, toX 5 allows 1 to 6.
        /// </summary>
        void CreateLake(int startX,int startY)
        {
            int span = 0;
            
            int toX = Random.Range(Jezioro.minimalnyPoziomyRozmiar, Jezioro.maksymalnyPoziomyRozmiar);
            int height = Random.Range(1, 8 - toX/4);
            
            for (var x = 0; x < toX; x++)
            {
                for (var y = span; y < height; y++)
                {
                    var i = x + startX;
                    var j = y + startY;

                    if (IsOutOfRange(i, j))
                        continue;

                    for (int h = -1; h < 2; h++)
                    for (int k = -1; k < 2; k++)
                    {
                        if(!IsOutOfRange(i+h, j+k))
                            groundTypes[i + h, j + k] = 1;
                    }
                }

                // Both edges drift by -3 to 3 per column; a column stays empty while span is not
                // below height.
                span += Random.Range(-1, 2) * 2 + Random.Range(-1, 2);
                height+= Random.Range(-1, 2) * 2 + Random.Range(-1, 2);
            }
        }

        /// <summary>
        /// Each lake starts at a random cell of the 16x16 block with the fewest lake or river
        /// cells. The pre-increments raise the block index to give the exclusive upper bound.
        /// </summary>
        void CreateLakes()
        {
            int blockX, blockY;
            var amountOfLakes = Jezioro.ilosc;
            int blockSize = Jezioro.rozmiarBloku;
            for (int i = 0; i < amountOfLakes; i++)
            {
                GetFreeSurface(blockSize, out blockX, out blockY, IsGroundOccupied);
                
                int x = Random.Range(blockX * blockSize, ++blockX * blockSize);
                int y = Random.Range(blockY * blockSize, ++blockY * blockSize);
                
                CreateLake(x, y);
            }
        }
        
        /// <summary>
        /// Alternates a main-axis step of wayOut with a sideways step of ±1, painting a 2x2 brush
        /// (offsets -1 and 0) after each, and stops once the river leaves the map. A main step may
        /// reverse only when mayTurnBack is set, every second main step, with even odds, so on
        /// average the river moves forward and reaches an edge.
        /// </summary>
        void CreateRiver(int x, int y, int wayOut, bool yIsExit)
        {
            var mainStep = Main.RandomBool();
            int cur = 0;
            int prev = 0;
            bool mayTurnBack = false;
            while (true)
            {
                cur = Random.Range(Rzeka.minimalnaDlugoscOdcinka, Rzeka.maksymalnaDlugoscOdcinka);

                if (mainStep)
                {   
                    var r = wayOut;
                    if (mayTurnBack && Main.RandomBool())
                    {
                        cur = Random.Range(0, prev-1);
                        r *= -1;
                    }

                    if(yIsExit)
                        y += r;
                    else
                        x += r;

                    mayTurnBack = !mayTurnBack;
                    prev = cur;
                }
                else
                {
                    var r = Main.RandomSign();
                    if(yIsExit)
                        x += r;
                    else
                        y += r;
                }
                
                // Stops once the centre leaves the map; brush cells that fall off the map are
                // skipped below.
                if (IsOutOfRange(x, y))
                    return;

                for (int i = -1; i < 1; i++)
                for (int j = -1; j < 1; j++)
                    if (!IsOutOfRange(x + i, y + j))
                        groundTypes[x + i, y + j] = 1;

                mainStep = !mainStep;
            }
        }

        /// <summary>
        /// Each river starts on a random lake cell, with a random direction and axis.
        /// </summary>
        void CreateRivers()
        {
            int x, y;

            for (var i = 0; i < Rzeka.ilosc; i++)
            {
                do
                {
                    x = Random.Range(0, width);
                    y = Random.Range(0, height);
                } while (groundTypes[x, y] != 1);

                CreateRiver(x, y, Main.RandomSign(), Main.RandomBool());
            }
        }

        private void Write(int id)
        {
            Write(id.ToString());
        }

        void Write(string value)
        {
            stream.Write(value + "\n");
        }

        void WriteArgs(params int[] args)
        {
            WriteArgs(Array.ConvertAll(args, o => o.ToString()));
        }
        
        /// <summary>
        /// Joins the values with tabs; Write ends the line with a newline.
        /// </summary>
        void WriteArgs(params string[] args)
        {
            Write(string.Join("\t", args));
        }

        /// <summary>
        /// Adjusts lake tile codes 2 to 5 on interior cells. Codes 2 and 4 look at the neighbours
        /// at y-1 and y+1, codes 3 and 5 at x-1 and x+1, and idx numbers the two as 0 and 1. When
        /// the two values differ by 2, both cells get offsets from map. Example: code 2 with code 4
        /// at y-1 becomes 2 + 5 = 7, and the neighbour becomes 4 + 5 = 9.
        /// </summary>
        private void FixWater(int[] result)
        {
            var map = new[,]{
                { 5, 4 },
                { 4, 5 },
                { 4, 5 },
                { 1 ,4 }
            };
            for (var x = 1; x < width - 1; x++)
            for (var y = 1; y < height - 1; y++)
            {
                
                var value = result[x * height + y] - 2;
                if(value < 0 || value > 3)
                    continue;

                var r = value % 2;
                var idx = -1;
                // The condition ends the outer loop once this cell has changed, since break only
                // leaves the inner loop.
                for (var i = -r; i <= r && result[x * height + y] - 2 == value; i+= 1+r)
                for (var j = Mathf.Abs(i) - 1; j <= 1; j+=2)
                {
                    var val = result[(x + i) * height + y + j] - 2;
                    idx++;
                    
                    if (val < 0 || val > 3)
                        continue;

                    int diff = value - val;
                    if (Mathf.Abs(diff) == 2)
                    {
                        result[x * height + y] += map[value, idx];
                        result[(x + i) * height + y + j] += map[val, (idx + 1) % 2];
                        Debug.Log(x * 2 + "\t\t" + y * 2);
                        break;
                    }
                }
            }
        }
        
        public bool IsOutOfRange(int x, int y)
        {
            return x < 0 || x >= width || y < 0 || y >= height;
        }

        /// <summary>
        /// Builds a nine-bit mask of the 3x3 neighbourhood, using bit (i+1)*3 + (j+1), set where
        /// the neighbour has the same ground type or lies off the map. Plain ground always codes 0.
        /// A full mask of 511 skips matching and codes the base value.
        /// </summary>
        bool SmoothTerrain(int x, int y, int[] array)
        {
            int terrainNeighborhood = 0;
            var zawartosc = groundTypes[x, y];
            if (zawartosc == 0)
            {
            }
            else
            {
                var idx = -1;
                for (var i = -1; i <= 1; i++)
                for (var j = -1; j <= 1; j++)
                {
                    idx++;
                    if (!IsOutOfRange(x + i, y + j) && zawartosc != groundTypes[x + i, y + j])
                        continue;

                    terrainNeighborhood |= 1 << idx;
                }

                bool noMatch = true;
                int matchRow = 0, matchColumn = 0, diffID, diff = 33;
                if (terrainNeighborhood != 511)
                {
                    var comb = zawartosc == 1 ? combinationW : combination;
                    for (var i = 0; i < 4; i++)
                    for (var j = 0; j < comb[i].Length; j++)
                        if ((comb[i][j] & terrainNeighborhood) == comb[i][j])
                        {
                            diffID = NumberOfSetBits(comb[i][j] ^ terrainNeighborhood);
                            if (diffID < diff)
                            {
                                diff = diffID;
                                matchRow = i;
                                matchColumn = j;
                                noMatch = false;
                            }
                        }

                    // With no matching pattern, or a lake cell whose best match is in column 0,
                    // the 3x3 patch becomes plain ground and lake cells also unblock grid. The
                    // caller then restarts smoothing.
                    if (noMatch || (matchColumn == 0 && zawartosc == 1))
                    {
                        for (var i = -1; i <= 1; i++)
                        for (var j = -1; j <= 1; j++)
                        {
                            if(!IsOutOfRange(x + i, y + j))
                            {
                                if(zawartosc == 1) grid[x + i, y + j] = false;
                                groundTypes[x + i, y + j] = 0;
                            }
                        }

                        return false;
                    }
                }

                // Code = base + row + 4*column, minus 3 for any column after the first. Example: a
                // lake cell matching row 2, column 1 gives 1 + 2 + 4 - 3 = 4. Dirt matching row 3,
                // column 3 would give 14 + 3 + 12 - 3 = 26, which falls back to the base 14.
                terrainNeighborhood = zawartosc * terrainAddition[zawartosc] + matchRow +
                                      matchColumn * 4 - (matchColumn != 0 ? 3 : 0);

                if (terrainNeighborhood >= 23)
                    terrainNeighborhood = zawartosc * terrainAddition[zawartosc];
            }

            array[x * this.height + y] = terrainNeighborhood;
            return true;
        }

        /// <summary>
        /// Parallel bit count: it sums bit pairs, then nibbles, then uses a multiply that adds the
        /// bytes into the top byte. Example: 0b101 gives 2.
        /// </summary>
        private int NumberOfSetBits(int value)
        {
            value -= (value >> 1) & 0x55555555;
            value = (value & 0x33333333) + ((value >> 2) & 0x33333333);
            return (((value + (value >> 4)) & 0x0F0F0F0F) * 0x01010101) >> 24;
        }

        /// <summary>
        /// Chooses the least occupied 8x8 block, weighting each cell with a blocked 5x5 area by 81.
        /// Then it picks a random cell in that block whose 5x5 area is free.
        /// </summary>
        void SetPlayerPosition()
        {
            int blockX, blockY;
            var blockSize = 8;
            GetFreeSurface(blockSize, out blockX, out blockY,IsEnvironmentOccupied, 4);

            do
            {
                playerPositionX = Random.Range(blockX * blockSize, (blockX + 1) * blockSize);
                playerPositionY = Random.Range(blockY * blockSize, (blockY + 1) * blockSize);
            } while(IsEnvironmentOccupied(playerPositionX, playerPositionY, 4).ToBool());    
        }
    }
}
