//-------------------------------------------------------------
//World基于Trie树的屏蔽字检查功能
//Trie树也叫做“字典树”或“前缀树”
//-------------------------------------------------------------
public class Trie
{
    /// <summary>
    /// 树的节点
    /// </summary>
    public class TrieNode
    {
        /// <summary>
        /// Only nodes shallower than hasIndexDepth get a char-to-index dictionary; deeper nodes
        /// find their children by a linear scan over childNodes.
        /// </summary>
        public TrieNode(int depth)
        {
            this.depth = depth;
            if (depth < hasIndexDepth && charIndexDictionary == null)
            {
                //使用字典存储的目的:
                //1.更高的搜索速度
                //2.屏蔽字（词）越长优势越明显
                charIndexDictionary = new System.Collections.Generic.Dictionary<char, int>();
            }
        }
        /// <summary>
        /// Maps a child's character to its position in childNodes, so the two collections must grow
        /// together.
        /// </summary>
        public System.Collections.Generic.Dictionary<char, int> charIndexDictionary;
        public System.Collections.Generic.List<TrieNode> childNodes = new System.Collections.Generic.List<TrieNode>();
        /// <summary>
        /// Number of inserted words that end at this node; any value above 0 marks the end of a
        /// blocked word, and inserting a duplicate raises it again.
        /// </summary>
        public int count;
        public int depth;
        public char nodeChar;
    }

    //读取列表中的每个屏蔽字，一次一个的写入屏蔽字树
    public void InsertWord(string word)
    {
        // Null or empty words are skipped, which keeps root.count at 0, so the root never counts
        // as a match.
        if (string.IsNullOrEmpty(word))
        {
            return;
        }
        char[] chs = word.ToCharArray();
        TrieNode node = root;
        foreach (char ch in chs)
        {
            if (node.charIndexDictionary != null)
            {
                if (node.charIndexDictionary.ContainsKey(ch))
                {
                    int index = node.charIndexDictionary[ch];
                    node = node.childNodes[index];
                }
                else
                {
                    TrieNode newNode = new TrieNode(node.depth + 1);
                    newNode.nodeChar = ch;
                    // The index is taken before Add, so it equals the new child's position in
                    // childNodes.
                    int index = node.childNodes.Count;
                    node.childNodes.Add(newNode);
                    node.charIndexDictionary.Add(ch, index);
                    node = newNode;
                }
            }
            else
            {
                // Nodes without a dictionary are searched linearly, taking the first child whose
                // nodeChar matches.
                bool isExist = false;
                foreach (TrieNode item in node.childNodes)
                {
                    if (item.nodeChar == ch)
                    {
                        isExist = true;
                        node = item;
                        break;
                    }
                }
                if (!isExist)
                {
                    TrieNode newNode = new TrieNode(node.depth + 1);
                    newNode.nodeChar = ch;
                    node.childNodes.Add(newNode);
                    node = newNode;
                }
            }
        }
        // The node reached by the last character records that a word ends here.
        node.count++;
    }

    //匹配屏蔽字
    public bool Match(string word)
    {
        if (!string.IsNullOrEmpty(word))
        {
            TrieNode node = root;
            // start is the text position where the current match attempt began; it only moves
            // forward when an attempt fails.
            int start = 0;
            for (int i = 0; i < word.Length; i++)
            {
                char ch = word[i];
                if (node.charIndexDictionary != null)
                {
                    if (node.charIndexDictionary.ContainsKey(ch))
                    {
                        int index = node.charIndexDictionary[ch];
                        node = node.childNodes[index];
                    }
                    else
                    {
                        // On a mismatch the search restarts from root; setting i to start, then
                        // the loop's i++, resumes at the next start position, so with "ab"
                        // inserted, "aab" fails at index 1, restarts at index 1 and matches at
                        // index 2.
                        node = root;
                        i = start;
                        start++;
                    }
                }
                else
                {
                    bool nodeExist = false;
                    foreach (TrieNode item in node.childNodes)
                    {
                        if (item.nodeChar == ch)
                        {
                            nodeExist = true;
                            node = item;
                            break;
                        }
                    }
                    if (nodeExist == false)
                    {
                        node = root;
                        i = start;
                        start++;
                    }
                }
                // Returns as soon as any prefix path ends a word, so a match inside a longer word,
                // or of a shorter word, is enough.
                if (node.count > 0)
                {
                    return true;
                }
            }
        }
        // Null or empty text, or text that ends partway along a path, gives false.
        return false;
    }

    /// <summary>
    /// At 1, only the depth-0 root builds a dictionary.
    /// </summary>
    private static int hasIndexDepth = 1;
    private TrieNode root = new TrieNode(0);
}
