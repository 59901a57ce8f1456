/*
 * Downloads textures by name from the AssetPath given by PlatformCanvas, caches them and hands
 * each result to callbacks. GetTexture answers at once from the m_loadedTextures cache, joins an
 * already pending request, or registers a new one in m_texturesToLoad. Each Update first finishes
 * completed WWW downloads, moving their containers into the cache and firing their callbacks. It
 * then starts at most one new download while fewer than MAX_CONNECTIONS are running. The
 * dictionaries are keyed by qualified name and created by Initialize on the first GetTexture call;
 * until then Update does nothing.
 */
using System;
using System.Collections.Generic;
using Branevia.Integration.Rumble;
using UnityEngine;

/// <summary>
/// Responsible for getting textures
/// </summary>
public class TextureLoader : MonoBehaviour
{
    #region Constants
    // categories
    public const string MISC_DIRECTORY = "misc";
    public const string NONE_EQUIPPED = "none_equipped";
    public const string CONSUMABLE_DIRECTORY = "consumable";
    public const string WEAPON_DIRECTORY = "weapon";
    public const string SKINS_DIRECTORY = "weapon_skins";
    public const string APPEARANCE_DIRECTORY = "appearance";
    public const string BUNDLE_DIRECTORY = "bundles";

    // versions
    public const string LOADOUT_ICON = "loadout_icon";
    public const string EQUIPMENT_ICON = "equipment_icon";
    public const string DETAIL_ICON = "detail_icon";

    // galleries
    public const string WEAPON_ICONS_SMALL = "weapon_icons_small";
    public const string MAP_ICONS_SMALL = "map_icons_small";
    public const string GAMEMODE_ICONS_SMALL = "gamemode_icons_small";
    public const string VANITY_ICONS_SMALL = "vanity_icons_small";
    public const string LOCKBOX_PRIZE_TEXTURES = "lockbox_prize_textures";
    public const string LOCKBOX_ICONS = "lockbox_icons";
    public const string SHOP_IMAGE = "shop_image";
    public const string EVENTS = "events";
    public const string SETS = "item_sets";
    public const string MAP_LOADING = "maploading";
    #endregion

    #region File Format
    /// <summary>
    /// The lower-cased enum name becomes the file extension in GetAdress.
    /// </summary>
    public enum ImageFileFormat {  Gif, Jpg, Png}
    #endregion

    #region TextureContainer Class
    /// <summary>
    /// Helper class to store Texture data
    /// </summary>
    protected class TextureContainer
    {
        #region Fields
        private string m_qualifiedName;
        private ImageFileFormat m_format;
        private Texture2D m_image;
        #endregion

        #region Constructor
        private TextureContainer()
        {
            m_image = null;
            m_format = ImageFileFormat.Png;
        }

        public TextureContainer(string p_qualifiedName, ImageFileFormat p_format)
            : this()
        {
            m_qualifiedName = p_qualifiedName;
            m_format = p_format;
        }
        #endregion
        
        #region Events
        /// <summary>
        /// Callbacks waiting for this texture; repeated requests for the same name all add to this
        /// one event.
        /// </summary>
        public event Action<string, Texture2D> onTextureSet;
        #endregion
    
        #region Properties
        public string QualifiedName { get { return m_qualifiedName; } }
        public ImageFileFormat Format { get { return m_format; } }
        public Texture2D Image { get { return m_image; } }
        #endregion

        #region Methods
        /// <summary>
        /// Stores the image, which is null after a failed download, and invokes each waiting
        /// callback once; the event is then cleared so they are not called again.
        /// </summary>
        public void SetTexture(Texture2D p_image)
        {
            m_image = p_image;

            if (onTextureSet != null)
            {
                onTextureSet(m_qualifiedName,p_image);
            }

            onTextureSet = null;
        }

        /// <summary>
        /// Builds the relative file name; e.g. name icons/sword with Png gives icons/sword.png.
        /// </summary>
        public string GetAdress()
        {
            return m_qualifiedName + "." + m_format.ToString().ToLower();
        }
        #endregion
    }
    #endregion
    
    #region Fields
    private static TextureLoader m_instance;

    /// <summary>
    /// Finished containers, kept for the life of the loader; a failed download is stored too, with
    /// a null image.
    /// </summary>
    private Dictionary<string, TextureContainer> m_loadedTextures;
    /// <summary>
    /// Requests not yet finished; a name stays here while its download runs and is removed once it
    /// completes.
    /// </summary>
    private Dictionary<string, TextureContainer> m_texturesToLoad;
    /// <summary>
    /// Running downloads keyed like their request; their count is held under MAX_CONNECTIONS by
    /// CheckForTexturesToLoad.
    /// </summary>
    private Dictionary<string, WWW> m_connections;

    private const int MAX_CONNECTIONS = 8;
    private bool m_initialized = false;
    #endregion

    #region Properties
    /// <summary>
    /// Created through ComponentFactory on first access and then cached in the static field.
    /// </summary>
    public static TextureLoader Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = ComponentFactory<TextureLoader>.Get(null);
            }
            return m_instance;
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// p_format is used only when a new request is made; a name already cached or pending keeps its
    /// first format. A cached name calls back synchronously, even when its image is null; other
    /// paths call back from a later Update. A null callback still queues the download.
    /// </summary>
    public void GetTexture(string p_qualifiedName, ImageFileFormat p_format, Action<string, Texture2D> p_callback)
    {
        Initialize();

        if (m_loadedTextures.ContainsKey(p_qualifiedName))
        {
            if(p_callback != null) p_callback(p_qualifiedName, m_loadedTextures[p_qualifiedName].Image);
            return;
        }
        else if (m_texturesToLoad.ContainsKey(p_qualifiedName))
        {
            if (p_callback != null) m_texturesToLoad[p_qualifiedName].onTextureSet += p_callback;
            return;
        }
        else
        {
            TextureContainer entry = new TextureContainer(p_qualifiedName, p_format);
            m_texturesToLoad.Add(p_qualifiedName, entry);
            if (p_callback != null) entry.onTextureSet += p_callback;
        }
    }
    #endregion

    #region Monobehaviour
    /// <summary>
    /// Completed downloads are handled before new ones start, so a slot freed this frame can be
    /// reused in the same frame.
    /// </summary>
    void Update()
    {
        CheckForRunningConnections();
        CheckForTexturesToLoad();
    }
    #endregion

    #region Connection Methods
    void CheckForRunningConnections()
    {
        // Keys are collected first because the dictionary cannot be changed while foreach
        // enumerates it.
        List<string> connectionsToRemove = new List<string>();

        if (m_connections == null) return;

        foreach (KeyValuePair<string, WWW> pair in m_connections)
        {
            if (!pair.Value.isDone) continue;

            // A finished download with no pending request is only disposed, not cached.
            if (!m_texturesToLoad.ContainsKey(pair.Key))
            {
                if (!connectionsToRemove.Contains(pair.Key))
                    connectionsToRemove.Add(pair.Key);

                continue;
            }

            TextureContainer entry = m_texturesToLoad[pair.Key];

            // WWW reports success with a null or empty error; on failure the callbacks receive
            // null.
            if(string.IsNullOrEmpty(pair.Value.error))
            {
                entry.SetTexture(pair.Value.texture);
            }
            else
            {
                entry.SetTexture(null);
            }

            // Checked first because Dictionary.Add throws on a duplicate key.
            if (!m_loadedTextures.ContainsKey(pair.Key))
            {
                m_loadedTextures.Add(pair.Key, entry);
            }

            if (!connectionsToRemove.Contains(pair.Key))
                connectionsToRemove.Add(pair.Key);
        }

        // Dropping the pending request moves the name fully to the cache, so GetTexture now
        // answers it directly; the WWW is disposed and forgotten.
        foreach (string key in connectionsToRemove)
        {
            WWW c = null;

            if (m_texturesToLoad.ContainsKey(key))
                m_texturesToLoad.Remove(key);

            if (m_connections.ContainsKey(key))
            {
                c = m_connections[key];
                c.Dispose();
                m_connections.Remove(key);
            }
        }
    }

    void CheckForTexturesToLoad()
    {
        // No download starts before Initialize or while MAX_CONNECTIONS are running; e.g. with 8
        // open, new requests wait for a later frame.
        if (m_connections == null || m_connections.Count >= MAX_CONNECTIONS) return;

        if (m_texturesToLoad.Count <= 0) return;

        TextureContainer textureToLoad = null;

        // Takes the first pending name, in dictionary enumeration order, that has neither a
        // running download nor a cached result.
        foreach (KeyValuePair<string, TextureContainer> pair in m_texturesToLoad)
        {
            if (pair.Value == null) continue;

            if (m_connections.ContainsKey(pair.Key)) continue;

            if (m_loadedTextures.ContainsKey(pair.Key)) continue;

            textureToLoad = pair.Value;
            break;
        }

        if (textureToLoad == null) return;

        // The URL is the asset path, a slash, then GetAdress; e.g. base/icons/sword.png.
        WWW www = new WWW(Singleton<PlatformCanvas>.Instance.RAPI.General.AssetPath + "/" + textureToLoad.GetAdress());
        
        m_connections.Add(textureToLoad.QualifiedName, www);
    }
    #endregion

    #region Specialized Methods
    void OnDestroy()
    {
        DestroyConnections();    
    }

    /// <summary>
    /// Disposes each running download when the loader is destroyed; null entries are skipped.
    /// </summary>
    void DestroyConnections()
    {
        if (m_connections == null || m_connections.Count <= 0) return;

        foreach (KeyValuePair<string, WWW> pair in m_connections)
        {
            if (pair.Value == null) continue;

            pair.Value.Dispose();
        }
    }

    /// <summary>
    /// Runs its body once; GetTexture calls it before every lookup so the dictionaries exist by the
    /// first request.
    /// </summary>
    void Initialize()
    {
        if (m_initialized) return;

        m_initialized = true;

        m_loadedTextures = new Dictionary<string, TextureContainer>();
        m_texturesToLoad = new Dictionary<string, TextureContainer>();
        m_connections = new Dictionary<string, WWW>();
    }
    #endregion
}
