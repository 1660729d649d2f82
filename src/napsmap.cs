/*
 * Builds a two-layer tile map out of quad meshes. A flat ushort grid holds, for each cell, an
 * atlas tile index plus flip flags. GenerateTilemap turns each layer into one mesh on a child
 * object named "layer", with an optional mesh collider. Atlas textures come from Resources and go
 * to the first material, the layer renderers and any nested napsmap children. Map data comes from
 * a binary asset with a width/height header, and grid edits go through set_tile_at, paste or
 * create, which keep an undo copy. Start loads everything once, and Update reacts to inspector
 * flags such as reloadAndCommit.
 */
using System;
/// <summary>
/// Makes Update run in the editor too, so toggling reloadAndCommit or GenerateMeshCollider rebuilds
/// the map without entering play mode.
/// </summary>
[UnityEngine.ExecuteInEditMode]
public class napsmap : UnityEngine.MonoBehaviour
{
	public UnityEngine.Color color = new UnityEngine.Color(1.0f, 1.0f, 1.0f, 1.0f);

	public bool reloadAndCommit = false;//trigger to reload files and do changes
	public bool resizeMap = false;
	public bool allow_undo;
	public bool auto_generate = false;
	public bool tile_set = false;	//mode tile set

	private UnityEngine.Transform map_sky;		//background of map

	private bool initialized = false;
	/// <summary>
	/// First two child objects whose name contains "layer", in child order; slot 0 and 1 match tile
	/// layers 0 and 1, and either can be null.
	/// </summary>
	private UnityEngine.GameObject[] layers;
	private UnityEngine.Texture tiles_texture;			//altas png
	private UnityEngine.Texture col_tiles_texture;		//collider png of altas
	/// <summary>
	/// Three atlas slots filled by load_tile_file; the arrays are allocated in Start, which must
	/// run before any load or assign by index.
	/// </summary>
	private UnityEngine.Texture[] tiles_textures;
	private UnityEngine.Texture[] col_tiles_textures;

	public static ushort _FLIP_X = 0x4000;	//flip mask on x axis
	public static ushort _FLIP_Y = 0x8000;	//flip mask on y axis
	/// <summary>
	/// Temporary bit set by GenerateTilemap on cells already covered by a merged quad; it is
	/// cleared before and after each build, so the stored grid does not keep it.
	/// </summary>
	public static ushort _MARK = 0x2000;
	/// <summary>
	/// Low 13 bits hold the atlas tile index, 0 to 8191, where 0 means an empty cell.
	/// </summary>
	public static ushort T_MASK = (ushort)(0x2000 - 1);
	/// <summary>
	/// 0xDFFF clears only the mark bit and keeps the index and both flip bits.
	/// </summary>
	public static ushort M_MASK = (ushort)(0xE000 - 1);
	
	public string map_file;
	public string tile_file;
	public string sky_file;
	public UnityEngine.Transform sky_prefab;		//prefab of backround
	
	public string tile_file_2;
	public string sky_file_2;
	public UnityEngine.Transform sky_prefab_2;
	
	public string tile_file_3;
	public string sky_file_3;
	public UnityEngine.Transform sky_prefab_3;

	/// <summary>
	/// Z offset of each mesh layer, indexed by layer number; when the array is null every layer
	/// sits at z 0.
	/// </summary>
	public float[] layers_z;
	
	public UnityEngine.Material[] Materials;	//rendering materials

	/// <summary>
	/// Inset applied to every UV edge so sampling stays inside the tile and does not bleed in
	/// neighbouring atlas pixels.
	/// </summary>
	private float BleedingOffset = 0.0006f;

	public int tilemapWidth = 128;
	public int tilemapHeight = 128;
	public float tileWidth = 0.5f;
	public float tileHeight = 0.5f;
	/// <summary>
	/// Atlas grid size in tiles: index i sits at column i % w_tiles and row i / w_tiles, counted
	/// from the top.
	/// </summary>
	public int w_tiles = 16;
	public int h_tiles = 16;

	/// <summary>
	/// Both layers back to back: cell (x, y) of layer l is at x + y*tilemapWidth +
	/// l*tilemapWidth*tilemapHeight, and each entry packs index, mark and flip bits.
	/// </summary>
	private ushort[] tiles;
	/// <summary>
	/// Same size and layout as tiles; undo swaps the two.
	/// </summary>
	private ushort[] undo_tiles;
	private UnityEngine.MeshFilter[] meshFilter;
	private UnityEngine.MeshCollider[] meshCollider;
	private UnityEngine.MeshRenderer[] meshRenderer;
	private UnityEngine.Mesh[] mesh;

	/// <summary>
	/// Atlas index still waiting for its textures, or -1 when nothing is pending.
	/// </summary>
	private int book_assign_tiles = -1;

	public bool _generateMeshCollider = true;
	/// <summary>
	/// Write-only: setting it schedules a full reload and runs Update at once, so the layers are
	/// rebuilt with or without colliders straight away.
	/// </summary>
	public bool GenerateMeshCollider
    {
        set { 
			_generateMeshCollider = value;
			reloadAndCommit = true;
			Update();
		}
    }

	/// <summary>
	/// Bit 0 enables layer 0 and bit 1 enables layer 1; a disabled layer reads as 0, ignores writes
	/// and pastes, and has its renderer switched off in Update.
	/// </summary>
	private int enabled_mask = 3;
	public void set_enabled_mask( int mask )
	{
		enabled_mask = mask;
	}

	//returns altas tiles colalider png
    public UnityEngine.Texture get_col_tiles()
	{
		return col_tiles_texture;
	}

	//return altas tiles png
    public UnityEngine.Texture get_tex_tiles()
	{
		return tiles_texture;
	}

	//assign tiles to map
	public void assign_tiles( int atlas ) 
	{
		if ( (tiles_textures == null) || (col_tiles_textures == null) || (tiles_textures[atlas] == null) || (col_tiles_textures[atlas] == null) )
		{
			book_assign_tiles = atlas;
			return;
		}
		assign_tiles( tiles_textures[atlas] , col_tiles_textures[atlas] );
	}
	
	/// <summary>
	/// Sets the texture and colour on the first material and on each layer renderer's material,
	/// then hands both textures to napsmap components on direct children, which pass them further
	/// down. The collider texture is only stored for get_col_tiles.
	/// </summary>
	public void assign_tiles( UnityEngine.Texture tex , UnityEngine.Texture col_tex ) 
	{
		tiles_texture = tex;
		col_tiles_texture = col_tex;

		if ( Materials[0] != null )
		{
			Materials[0].mainTexture = tex;
			Materials[0].color = color;
		}
		
		if ( layers != null )
		{
			if ( layers[0] != null )
			{
				layers[0].GetComponent<UnityEngine.Renderer>().material.mainTexture = tex;
				layers[0].GetComponent<UnityEngine.Renderer>().material.color = color;
			}
			if ( layers[1] != null )
			{
				layers[1].GetComponent<UnityEngine.Renderer>().material.mainTexture = tex;
				layers[1].GetComponent<UnityEngine.Renderer>().material.color = color;
			}
		}
		
		for( int a = 0 ; a < transform.childCount ; a++ )
		{
			napsmap m = transform.GetChild(a).gameObject.GetComponent<napsmap>();
			if ( m )
			{m.assign_tiles( tex , col_tex );}
		}
	}

	//load tiles files
	public void load_tile_file( string path , int atlas )
	{
		// Screens narrower than 1024 pixels load from tiles/IOS; the collider texture always comes
		// from tiles/ with a c_ prefix, and a missing resource leaves its slot null.
		if ( UnityEngine.Screen.currentResolution.width >= 1024 )
			tiles_textures[atlas] = UnityEngine.Resources.Load("tiles/"+path) as UnityEngine.Texture;
		else tiles_textures[atlas] = UnityEngine.Resources.Load("tiles/IOS/"+path) as UnityEngine.Texture;
		col_tiles_textures[atlas] = UnityEngine.Resources.Load("tiles/c_"+path) as UnityEngine.Texture;
	}

	//load map file
	public void load_map_file( string path , bool gen )
	{
	 	// Without the asset, an empty map of the current size is created and its mesh built,
	 	// whatever gen says.
	 	UnityEngine.TextAsset info_file = UnityEngine.Resources.Load("maps/"+path) as UnityEngine.TextAsset;
		if (info_file)
		{
			load_map_data( info_file.bytes , gen );
		}
		else
		{
			create( tilemapWidth , tilemapHeight , null , true );
		}
  	}
	
	/// <summary>
	/// Swaps the grid with the undo copy: create stores the restored grid as the undo copy, then
	/// the saved current grid overwrites it, so a second undo reverts the first.
	/// </summary>
	public void undo()
	{
		if ( !allow_undo ) return;
		ushort[] tmp = new ushort[tilemapWidth * tilemapHeight*2];
		// BlockCopy counts bytes, hence the factor 2 for each ushort.
		System.Buffer.BlockCopy( tiles , 0 , tmp , 0 , tilemapWidth * tilemapHeight*2 * (2));
		create( tilemapWidth , tilemapHeight , undo_tiles , true );
		System.Buffer.BlockCopy( tmp , 0 , undo_tiles , 0 , tilemapWidth * tilemapHeight*2 * (2));
	}
	
	public void save_undo()
	{
		if ( !allow_undo ) return;
		// Reallocated whenever the map size changed, for example after create with new dimensions.
		if ( (undo_tiles == null) || (undo_tiles.Length != tilemapWidth * tilemapHeight*2) ) undo_tiles = new ushort[tilemapWidth * tilemapHeight*2];
		System.Buffer.BlockCopy( tiles , 0 , undo_tiles , 0 , tilemapWidth * tilemapHeight*2 * (2));
	}
	
	public ushort get_tile_at( int x , int y , int lyr )
	{
		// Disabled layers and out-of-range cells both read as empty (0).
		if ( (enabled_mask & (1<<lyr)) == 0 ) return 0;
		if ( ( x < 0 ) || ( x >= tilemapWidth ) )
			return 0;
		if ( ( y < 0 ) || ( y >= tilemapHeight ) )
			return 0;
		return tiles[ x + y*tilemapWidth + lyr * tilemapWidth * tilemapHeight ];	
	}
	
	public void set_tile_at( int x , int y , ushort tile , int lyr )
	{
		// Writes to disabled layers or outside the map are dropped silently; the mesh is not
		// rebuilt here.
		if ( (enabled_mask & (1<<lyr)) == 0 ) return;
		if ( ( x < 0 ) || ( x >= tilemapWidth ) )
			return;
		if ( ( y < 0 ) || ( y >= tilemapHeight ) )
			return;
		tiles[ x + y*tilemapWidth + lyr * tilemapWidth * tilemapHeight ] = tile;
	}

	public ushort[] get_tiles()
	{return tiles;}
	
	public void load_map_data( byte[] data , bool gen )
	{
		// Layout: two ushorts for stored width and height, then layer 0 and layer 1, each
		// row-major, copied in the machine's byte order.
		ushort[] tiles_data = new ushort[(data.Length-4)/2];
		ushort[] head = new ushort[2];
		System.Buffer.BlockCopy( data , 0 , head , 0 , 4);
		System.Buffer.BlockCopy( data , 4 , tiles_data , 0 , (data.Length-4));
		
		// Stored data is cropped or zero-padded to the current map size: a 200x100 file in a
		// 128x128 map keeps columns 0..127 and leaves rows 100..127 empty.
		ushort[] new_tiles = new ushort[tilemapWidth*tilemapHeight * (2)];
		for ( int lyr = 0 ; lyr < 2 ; lyr++ )
		for ( int x = 0 ; x < head[0] ; x++ )
		for ( int y = 0 ; y < head[1] ; y++ )
		{
			if ( ( x < tilemapWidth ) && ( y < tilemapHeight ) )
			new_tiles[ lyr * tilemapWidth * tilemapHeight +  x + y*tilemapWidth ] = tiles_data[ x + y*head[0] + lyr * head[0] * head[1] ];
		}

		create( tilemapWidth , tilemapHeight , new_tiles , gen );
		
	}
	
	/// <summary>
	/// Outside tile-set mode this empties the map. In tile-set mode layer 0 lists every atlas index
	/// in order, so in a 16-wide map cell (3, 2) shows tile 35, and layer 1 stays empty.
	/// </summary>
	public void regenerate()
	{
		if ( !tile_set )
			create( tilemapWidth , tilemapHeight , null , true );
		else
		{
			tiles = new ushort[tilemapWidth * tilemapHeight*2];
			for ( int y = 0 ; y < tilemapHeight ; y++ )
			for ( int x = 0 ; x < tilemapWidth ; x++ )
				tiles[x + y*tilemapWidth] = (ushort)(x + y*tilemapWidth);
			
			create( tilemapWidth , tilemapHeight , tiles , true );
			save_undo();
		}
	}
	
	/// <summary>
	/// Reload path run by Update: loads atlases 3, 2 and 1, applies atlas 0, loads the map without
	/// building, builds once if a map file is set, and finally reapplies the textures to layers and
	/// children.
	/// </summary>
	private void generate()
	{
		bool map_file_loaded = false;
		
		if ( tile_file_3.Length > 0 )
			load_tile_file( tile_file_3 , 2 );

		if ( tile_file_2.Length > 0 )
			load_tile_file( tile_file_2 , 1 );

		if ( tile_file.Length > 0 )
		{
			load_tile_file( tile_file , 0 );	
			assign_tiles( tiles_textures[0] , col_tiles_textures[0] );
		}
		
		if ( map_file.Length > 0 )
		{
			// false defers the mesh build until after tile-set mode may have replaced the grid.
			load_map_file(map_file , false);
			map_file_loaded = true;
		}

		if ( tile_set )
			regenerate();	

		if ( map_file_loaded )
			GenerateTilemap();
		
		assign_tiles(tiles_texture , col_tiles_texture);	
	}
	
	/// <summary>
	/// Allocates the per-layer component and mesh slots once; both Start and GenerateTilemap go
	/// through it.
	/// </summary>
	private void initialize()
	{
		if ( initialized ) return;

		meshFilter = new UnityEngine.MeshFilter[2];
		meshCollider = new UnityEngine.MeshCollider[2];
		meshRenderer = new UnityEngine.MeshRenderer[2];
		mesh = new UnityEngine.Mesh[2];
		
		initialized = true;
	}
	

	private void Start()
	{	
		// Allocated first, since load_tile_file and assign_tiles index these arrays.
		tiles_textures = new UnityEngine.Texture[3];
		col_tiles_textures = new UnityEngine.Texture[3];
		enabled_mask = 3;
		
		// A napsmap nested under another one clears tile_file, so it loads no atlas of its own and
		// gets the textures its ancestor passes down; the grandparent is checked when one exists,
		// otherwise the parent.
		if ( transform.parent != null )
		{
			napsmap pm = transform.parent.gameObject.GetComponent<napsmap>();
			if ( transform.parent != null ) if ( transform.parent.transform.parent != null )
			{pm = transform.parent.transform.parent.gameObject.GetComponent<napsmap>();};
		
			if ( pm )
			{
				tile_file="";
			}
		}


		initialize();
		int found = 0;
		layers = new UnityEngine.GameObject[2];
		layers[0] = null;
		layers[1] = null;
		for( int a = 0 ; a < transform.childCount ; a++ )
		{
			if ( transform.GetChild(a).gameObject.name.Contains("layer") )
			{
				layers[found] = transform.GetChild(a).gameObject;
				found++;
				if ( found >= 2 ) break;
			}
		}
		
		if ( tile_file_3.Length > 0 )
			load_tile_file( tile_file_3 , 2 );

		if ( tile_file_2.Length > 0 )
			load_tile_file( tile_file_2 , 1 );

		if ( tile_file.Length > 0 )
		{
			load_tile_file( tile_file , 0 );	
			assign_tiles( tiles_textures[0] , col_tiles_textures[0] );
		}
		
		if ( map_file.Length > 0 )
		{
			// true builds the mesh right after loading.
			load_map_file(map_file , true);
		}

		if ( tile_set )
			regenerate();	
		
		if ( auto_generate )
			GenerateTilemap();
	}
	
	/// <summary>
	/// Replaces the current sky with an instance of prefab 0, 1 or 2 at the origin; any other
	/// value, or a missing prefab, only removes the old one.
	/// </summary>
	public void create_sky( int sk )
	{	
		if ( map_sky )	
			UnityEngine.Object.Destroy( map_sky.gameObject );
		
		switch( sk )
		{
		case 0:
			if ( sky_prefab )
				map_sky = UnityEngine.Object.Instantiate(sky_prefab, new UnityEngine.Vector3( 0.0f , 0.0f , 0.0f ) , UnityEngine.Quaternion.identity );
			break;
		case 1:
			if ( sky_prefab_2 )
				map_sky = UnityEngine.Object.Instantiate(sky_prefab_2, new UnityEngine.Vector3( 0.0f , 0.0f , 0.0f ) ,  UnityEngine.Quaternion.identity);
			break;
		case 2:
			if ( sky_prefab_3 )
				map_sky = UnityEngine.Object.Instantiate(sky_prefab_3, new UnityEngine.Vector3( 0.0f , 0.0f , 0.0f ) ,  UnityEngine.Quaternion.identity);
			break;
		}

	}

	/// <summary>
	/// With from_map, a two-layer block (layer 0 then layer 1, w*h each) goes into every enabled
	/// layer; otherwise a one-layer block goes to layer lyr. Cells with index 0 are skipped, so
	/// empty parts of the block leave the map unchanged, and cells outside the map are clipped. The
	/// mesh is rebuilt afterwards.
	/// </summary>
	public void paste( int w , int h , int px , int py , ushort[] tl , int lyr , bool from_map )
	{
		if ( tl == null ) return;
		if ( tiles != null )
		{
			if ( from_map )
			{
				for ( int ly = 0 ; ly < (2) ; ly++ )
				for ( int y = 0 ; y < h ; y++ )
				for ( int x = 0 ; x < w ; x++ )
				{
					if ( (enabled_mask & (1<<ly)) == 0 ) continue;
					int xx = px + x;
					if ( ( xx < 0 ) || ( xx >= tilemapWidth ) )
						continue;
					int yy = py + y;
					if ( ( yy < 0 ) || ( yy >= tilemapHeight ) )
						continue;
					int t = ( tl[ x + y*w + ly * w*h ] & T_MASK );
					if ( t == 0 ) continue;
					tiles[ xx + yy*tilemapWidth + ly * tilemapWidth * tilemapHeight ] = tl[ x + y*w + ly * w*h ];
				}
			}
			else if ( (enabled_mask & (1<<lyr)) != 0 )
			for ( int y = 0 ; y < h ; y++ )
			for ( int x = 0 ; x < w ; x++ )
			{
				int xx = px + x;
				if ( ( xx < 0 ) || ( xx >= tilemapWidth ) )
					continue;
				int yy = py + y;
				if ( ( yy < 0 ) || ( yy >= tilemapHeight ) )
					continue;
				int t = ( tl[ x + y*w ] & T_MASK );
				if ( t == 0 ) continue;
				tiles[ xx + yy*tilemapWidth + lyr * tilemapWidth * tilemapHeight ] = tl[ x + y*w ];
			}
		}
		GenerateTilemap();
	}

	/// <summary>
	/// tl must hold at least w*h*2 tiles, and null gives an empty map; the new grid also becomes
	/// the undo copy.
	/// </summary>
	public void create( int w , int h , ushort[] tl , bool gen )
	{
		tilemapWidth = w;
		tilemapHeight = h;
		tiles = new ushort[tilemapWidth * tilemapHeight*2];
		if ( tl != null )
		System.Buffer.BlockCopy( tl , 0 , tiles , 0 , tilemapWidth * tilemapHeight*2 * (2));
		save_undo();
		
		if ( gen )
			GenerateTilemap();
	}
	
	private void Update()
	{
		if ( layers != null )
		{
			if( layers[0] )
			{
				if( (enabled_mask & 1) == 0 )
				{
					layers[0].GetComponent<UnityEngine.Renderer>().enabled = false;
				}
				else
				{
					layers[0].GetComponent<UnityEngine.Renderer>().enabled = true;
				}
			}
			if(layers[1])
			{
				if( (enabled_mask & 2) == 0 )
				{
					layers[1].GetComponent<UnityEngine.Renderer>().enabled = false;
				}
				else
				{
					layers[1].GetComponent<UnityEngine.Renderer>().enabled = true;
				}
			}
			// The colour is reapplied every frame, so inspector changes show at once.
			if ( layers[0] != null ) layers[0].GetComponent<UnityEngine.Renderer>().material.color = color;
			if ( layers[1] != null ) layers[1].GetComponent<UnityEngine.Renderer>().material.color = color;
		}
		if ( book_assign_tiles != -1 )
		{
			assign_tiles( book_assign_tiles );
			book_assign_tiles = -1;
		}

		if ( reloadAndCommit )
		{
			generate();
			reloadAndCommit = false;
		}
		
		if ( resizeMap )
		{
			resizeMap = false;
		}
	}

	/// <summary>
	/// Rebuilds every layer. If no "layer" child exists, two are created; if only one exists, only
	/// layer 0 gets a mesh. Found layers are moved to the local origin, which the vertex positions
	/// are computed against.
	/// </summary>
	public void GenerateTilemap()
	{
		initialize();
		int found = 0;
		layers = new UnityEngine.GameObject[2];
		layers[0] = null;
		layers[1] = null;
		for( int a = 0 ; a < transform.childCount ; a++ )
		{
			if ( transform.GetChild(a).gameObject.name.Contains("layer") )
			{
				layers[found] = transform.GetChild(a).gameObject;
				layers[found].transform.localPosition = new UnityEngine.Vector3(0.0f , 0.0f , 0.0f);
				found++;
				if ( found >= 2 ) break;
			}
		}

		if ( found <= 0 )
		{
			layers[0] = new UnityEngine.GameObject();
			layers[1] = new UnityEngine.GameObject();
			layers[0].transform.parent = transform;
			layers[1].transform.parent = transform;
			layers[0].transform.localPosition = new UnityEngine.Vector3( 0.0f , 0.0f , 0.0f );
			layers[1].transform.localPosition = new UnityEngine.Vector3( 0.0f , 0.0f , 0.0f );
			layers[0].name = "layer";
			layers[1].name = "layer";
		}

		if ( layers[0] != null )
			GenerateTilemap( layers[0].transform , 0 , _generateMeshCollider );
			
		if ( layers[1] != null )
			GenerateTilemap( layers[1].transform , 1 , _generateMeshCollider );
	}
	/// <summary>
	/// Builds one layer's mesh from scratch: replaces the MeshFilter and its old mesh, adds, keeps
	/// or removes the MeshCollider to match mesh_collision, and reuses or adds a MeshRenderer.
	/// </summary>
	public void GenerateTilemap( UnityEngine.Transform t , int layer , bool mesh_collision )
	{
		//Clear old tile if it exists
		if ( t.gameObject.GetComponent<UnityEngine.MeshFilter>() != null )
		{
            UnityEngine.Object.DestroyImmediate(t.gameObject.GetComponent<UnityEngine.MeshFilter>());
			// DestroyImmediate so the new MeshFilter can be added in the same frame, also in edit
			// mode; the old mesh goes with it.
			if ( mesh[layer] != null ) UnityEngine.Object.DestroyImmediate( mesh[layer] );
			mesh[layer] = null;
		}

		//Create a new mesh
		meshFilter[layer] = t.gameObject.AddComponent<UnityEngine.MeshFilter>();
		mesh[layer] = new UnityEngine.Mesh();
		
		if ( t.gameObject.GetComponent<UnityEngine.MeshCollider>( ) == null )
		{
			if ( mesh_collision )
				meshCollider[layer] = t.gameObject.AddComponent<UnityEngine.MeshCollider>();
		}
		else if ( !mesh_collision )
		{
			UnityEngine.Object.DestroyImmediate( t.gameObject.GetComponent<UnityEngine.MeshCollider>() );
			meshCollider[layer] = null;
		}
		else if ( mesh_collision )
		{
			meshCollider[layer] = t.gameObject.GetComponent<UnityEngine.MeshCollider>();
		}
		
		if ( t.gameObject.GetComponent<UnityEngine.MeshRenderer>() == null )
		{
			meshRenderer[layer] = t.gameObject.AddComponent<UnityEngine.MeshRenderer>();
			meshRenderer[layer].receiveShadows = false;
		}
		else
		{
			meshRenderer[layer] = t.gameObject.GetComponent<UnityEngine.MeshRenderer>();
		}

		//Rebuild the set of vertices, in case tileCount has changed
		System.Collections.Generic.List<UnityEngine.Vector3> vertices = new System.Collections.Generic.List<UnityEngine.Vector3>();
		System.Collections.Generic.List<UnityEngine.Vector2> uv = new System.Collections.Generic.List<UnityEngine.Vector2>();
		System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>> triangles = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>();
		float t_z = 0.0f;
		if ( layers_z != null )
		t_z = layers_z[layer];
		int l_index = -1;
		
		triangles.Add(0, new System.Collections.Generic.List<int>()); //Create a new triangle submesh list
		

		float s_w = 0.0f;
		float s_h = 0.0f;
		UnityEngine.Texture tx = null;
		// Without a texture on the first material, s_w and s_h stay 0 and every UV collapses to
		// the bleeding offset.
		if ( Materials.Length > 0 )
		if ( null != Materials[0] )
		{
			tx = Materials[0].mainTexture;
		}
		if ( null != tx )
		{
			s_w = 1.0f/w_tiles;
			s_h = 1.0f/h_tiles;
		}
			
		float bleeding_tolerance = BleedingOffset;
		
		UnityEngine.Vector2 coordinate;
		UnityEngine.Vector2 coordinate2;

		// Centres the map on the layer origin: with 128x128 tiles of 0.5, x starts at -32 and row
		// 0 spans y 31.5 to 32, so the map covers -32..32 on both axes.
		UnityEngine.Vector3 start_p_ = new UnityEngine.Vector3( -tileWidth*(tilemapWidth)/2.0f , tileHeight*(tilemapHeight-2)/2.0f , 0.0f );

		// Start of this layer's cells within tiles.
		int layer_offset = layer*tilemapWidth * tilemapHeight;
		//clear temp data
		for ( int i = 0 ; i < tilemapHeight*tilemapWidth ; i++ )
			tiles[ i + layer_offset ] &= M_MASK;
		
		//for picker tiles are picked from altas
		if ( !tile_set )
		for ( int y = 3 ; y < tilemapHeight ; y += 4 )
		for ( int x = 0 ; x < tilemapWidth ; x++ )
       		tiles[ x + y*tilemapWidth ] = 0XFF;
		
		for ( int i = 0 ; i < tilemapHeight*tilemapWidth ; i++ )
			tiles[ i + layer_offset ] &= M_MASK;


		//Create the mesh
		for (int y = 0; y < tilemapHeight; y++)//for y
		{
			ushort x_size = 1;
			ushort y_size = 1;
			for (int x = 0; x < tilemapWidth; x++)//for x
			{
				bool _flip_x = false;
				bool _flip_y = false;
				ushort tile = tiles[ x + tilemapWidth * y + layer_offset ];
				//if we not need this tile
				if ( (tile & _MARK) == _MARK ) continue;
				ushort tl = (ushort)(tile&T_MASK);
				if ( (tile&_FLIP_X) == _FLIP_X ) _flip_x = true;
				if ( (tile&_FLIP_Y) == _FLIP_Y ) _flip_y = true;

				if ( tl == 0 ) continue;// 0 = empty
				x_size = 1;
				y_size = 1;
				//for runtime i am cutting same tiles near on x axis for use same mesh data
				if ( !tile_set )
				{
					// Horizontal run: extends right while the next cell has the same flip-x state,
					// is not marked and continues the index by +1 (by -1 when flipped). Tiles 5,
					// 6, 7, 9 give a run of 3. In tile-set mode this merging is skipped and each
					// cell gets its own quad.
					ushort last_tile = (ushort)(tile&T_MASK);
					for ( int x_ = 1 ; x_ < (tilemapWidth-x) ; x_++ )
					{
						ushort tile_x = tiles[ layer_offset + x + x_ + (tilemapWidth)*y ];
						if ( (_flip_x) && (tile_x&_FLIP_X) == 0 ) break;
						if ( (!_flip_x) && (tile_x&_FLIP_X) != 0 ) break;
						if ( tile_x == 0 ) break;
						if ( (tile_x & _MARK) == (_MARK) ) break;
						tile_x &= T_MASK;
						if ( !_flip_x )
						{if( tile_x != (last_tile+1) )
							break;}
						else
						{if( tile_x != (last_tile-1) )
							break;}
						last_tile = tile_x;
						x_size += 1;
					}
					// The next row joins only if every column of the run holds the tile above plus
					// w_tiles (minus when flipped in y), with flip bits compared too. With w_tiles
					// 16, a row 5, 6, 7 over 21, 22, 23 gives a 3 by 2 quad.
					for ( int y_ = 1; (y_ < (tilemapHeight-y-1)) ; y_++ )
					{
						bool row_fits = true;
						for ( int x_ = 0 ; x_ < (x_size) ; x_++ )
						{
							ushort tile_now = (ushort)(tiles[ layer_offset + x + x_ + (tilemapWidth)*(y+y_-1) ]&M_MASK);
							ushort tile_next = (ushort)(tiles[ layer_offset + x + x_ + (tilemapWidth)*(y+y_) ]&M_MASK);
							if ( (tile_now & _MARK) == (_MARK) )
							{row_fits = false;break;}
							if ( (tile_next & _MARK) == (_MARK) )
							{row_fits = false;break;}
							if ( (!_flip_y) && (tile_next != (tile_now + w_tiles)) )
							{row_fits = false;break;}
							if ( (_flip_y) && (tile_next != (tile_now - w_tiles)) )
							{row_fits = false;break;}
						}
						if ( row_fits )
							y_size += 1;
						else
							break;
					}
					//mask all temp used tiles
					for ( int y_ = 0; (y_ < (y_size)) ; y_++ )
					for ( int x_ = 0 ; x_ < (x_size) ; x_++ )
					{
						tiles[ layer_offset + x + x_ + (y+y_)*tilemapWidth ] |= _MARK;
					}
				}

				// The quad's bottom edge is the block's last row, since map rows go downward in y.
				UnityEngine.Vector3 lower_left = new UnityEngine.Vector3(x*tileWidth , -(tileHeight*(y+y_size-1)) , 0.0f ); 
				UnityEngine.Vector3 upper_right = lower_left + new UnityEngine.Vector3( tileWidth*x_size , tileHeight*y_size , 0.0f ); 
				lower_left += start_p_;
				upper_right += start_p_;
				
				//setup vector of position (stretching tile with equal x_sizeandy_size)
				UnityEngine.Vector3 vertex1 = new UnityEngine.Vector3(lower_left.x, lower_left.y, t_z); //lower left 
				UnityEngine.Vector3 vertex2 = new UnityEngine.Vector3(upper_right.x, lower_left.y, t_z); //lower right
				UnityEngine.Vector3 vertex3 = new UnityEngine.Vector3(lower_left.x, upper_right.y, t_z); //upper left
				UnityEngine.Vector3 vertex4 = new UnityEngine.Vector3(upper_right.x, upper_right.y, t_z); //upper right
				vertices.Add(vertex1);
				vertices.Add(vertex2);
				vertices.Add(vertex3);
				vertices.Add(vertex4);
				
				// l_index becomes the index of the fourth new vertex, so the three before it are
				// the other corners; the two triangles share the lower-right to upper-left
				// diagonal.
				l_index += 4;
				triangles[0].Add(l_index - 3); //lower left
				triangles[0].Add(l_index - 1); //lower right
				triangles[0].Add(l_index - 2); //upper left
				triangles[0].Add(l_index - 2); //upper left
				triangles[0].Add(l_index - 1); //lower right
				triangles[0].Add(l_index ); //upper right 

				//get normal tile cordinates
				if ( _flip_x ) tl -= (ushort)(x_size-1);
				if ( _flip_y ) tl -= (ushort)((y_size-1)*w_tiles);
				
				//setup vector of tex cordinates
				coordinate.x = s_w * (tl%w_tiles)+ bleeding_tolerance; //left border
				coordinate2.x = s_w * (tl%w_tiles)+ s_w*x_size - bleeding_tolerance; //right border
				coordinate.y = 1.0f -  (s_h*y_size) - s_h*(tl/w_tiles)+ bleeding_tolerance; //upper border
				coordinate2.y = 1.0f -  (s_h*y_size) - s_h*(tl/w_tiles) + s_h*y_size - bleeding_tolerance; //lower border
				
				//flipping
				if ( _flip_x )
				{
					float tmp = coordinate.x;
					coordinate.x = coordinate2.x;
					coordinate2.x = tmp;
				}
				if ( _flip_y )
				{
					float tmp = coordinate.y;
					coordinate.y = coordinate2.y;
					coordinate2.y = tmp;
				}


				//inser uv vertices to uvs
				uv.Add(new UnityEngine.Vector2(coordinate.x , coordinate.y)); //lower left
				uv.Add(new UnityEngine.Vector2(coordinate2.x , coordinate.y)); //lower right
				uv.Add(new UnityEngine.Vector2(coordinate.x , coordinate2.y)); //upper left
				uv.Add(new UnityEngine.Vector2(coordinate2.x , coordinate2.y)); //upper right
			}
		}


        //Assign the mesh data to MeshFilter and MeshCollider components
		mesh[layer].vertices = vertices.ToArray();      
		mesh[layer].uv = uv.ToArray();
		mesh[layer].triangles = triangles[0].ToArray();
		meshFilter[layer].mesh = mesh[layer];
	
		mesh[layer].RecalculateNormals();//recalculate lights
		mesh[layer].RecalculateBounds();

		//recalculate colliders
		if ( mesh_collision )
		{
			// Cleared first so the collider takes the newly built mesh.
			meshCollider[layer].sharedMesh = null;
			meshCollider[layer].sharedMesh = mesh[layer];
		}
		
		//assign materials
		meshRenderer[layer].materials = Materials;

		// Afterwards the grid returned by get_tiles holds no mark bits.
		for ( int i = 0 ; i < tilemapHeight*tilemapWidth ; i++ )
			tiles[ i + layer_offset ] &= M_MASK;//clear mask
	}

}
