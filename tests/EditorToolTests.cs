/*
 * Checks editor-side helpers outside any level. These are the icon names IconsHelper builds, the
 * icons IconGenerator adds to and removes from a container, and the mesh MeshFromSprite builds
 * from a sprite's polygon collider. The generator and the mesh builder act during a frame, so each
 * check runs Engine.Frame after setting them up. CoveredArea adds up the mesh's triangles and
 * fails unless each one runs clockwise.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EditorToolTests : EngineTest
{
    [Fact]
    public void IconNamesFollowTheSize()
    {
        Assert.Equal("icon-gold", IconsHelper.Get(Icons.Gold));
        Assert.Equal("icon-gold-16", IconsHelper.Get(Icons.Gold, IconSize.Small));
        Assert.Equal("icon-life-big", IconsHelper.Get(Icons.Life, IconSize.Big));
        Assert.Equal("star-font", IconsHelper.Get(Icons.Star, IconSize.Font));
    }

    [Fact]
    public void IconGeneratorFillsAndEmptiesItsContainer()
    {
        var atlas = new GameObject("Atlas").AddComponent<UIAtlas>();
        atlas.spriteList.Add(new UISpriteData { name = "button-green", borderLeft = 7 });
        atlas.spriteList.Add(new UISpriteData { name = "button-green__hover" });
        atlas.spriteList.Add(new UISpriteData { name = "progress-bg" });
        atlas.spriteList.Add(new UISpriteData { name = "progress-bg-horizontal" });
        var settings = new GameObject("Settings").AddComponent<GuiSettings>();
        settings.atlasForChildren = atlas;
        var container = new GameObject("Icons");
        container.AddComponent<UITable>().enabled = false;
        var generator = new GameObject("Generator").AddComponent<IconGenerator>();
        generator.iconContainer = container;
        generator.guiSettings = settings;

        // Generation is requested twice to show that a second run adds no duplicates: each name
        // asserted with Single must appear once.
        generator.generateIcons = true;
        Engine.Frame();
        generator.generateIcons = true;
        Engine.Frame();

        var names = container.GetComponentsInChildren<UISprite>().Select(s => s.spriteName).ToList();
        Assert.Single(names, "English");
        Assert.Single(names, "BoosterRocket");
        Assert.Single(names, "button-green__hover");
        Assert.DoesNotContain("button-red__hover", names);
        Assert.Contains("button-red", names);
        // The hover sprite was added without borders and is expected to end with the base sprite's
        // left border of 7.
        Assert.Equal(7, atlas.GetSprite("button-green__hover").borderLeft);
        Assert.Contains("progress-bg-horizontal", names);
        // The atlas holds progress-bg-horizontal, yet no vertical progress sprite is expected
        // among the icons.
        Assert.DoesNotContain("progress-bg-vertical", names);
        Assert.Contains("scrollbar-bg-vertical", names);
        // The table, disabled beforehand, is enabled again, and the request flag is cleared once
        // generation is done.
        Assert.True(container.GetComponent<UITable>().enabled);
        Assert.False(generator.generateIcons);

        generator.removeIcons = true;
        Engine.Frame();
        Assert.Equal(0, container.transform.childCount);
    }

    private static Mesh MeshFor(params Vector2[] outline)
    {
        var go = new GameObject("Shape");
        var sprite = go.AddComponent<SpriteRenderer>();
        // This is a 100 by 100 texture with its pivot at the corner; the collider's points give
        // the outline the mesh is built from.
        sprite.sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), Vector2.zero);
        go.AddComponent<PolygonCollider2D>().points = outline;
        go.AddComponent<MeshFromSprite>();
        Engine.Frame();
        return go.GetComponent<MeshFilter>().sharedMesh;
    }

    private static float SignedArea(Vector3 a, Vector3 b, Vector3 c)
    {
        // Half the cross product of ab and ac: positive when a, b, c turn anticlockwise with y up,
        // negative when clockwise. For example, (0,0), (0,1), (1,0) gives (0*0 - 1*1)/2 = -0.5.
        return ((b.x - a.x) * (c.y - a.y) - (c.x - a.x) * (b.y - a.y)) / 2f;
    }

    private static float CoveredArea(Mesh mesh)
    {
        float area = 0;
        for (int i = 0; i < mesh.triangles.Length; i += 3)
        {
            float signed = SignedArea(mesh.vertices[mesh.triangles[i]], mesh.vertices[mesh.triangles[i + 1]], mesh.vertices[mesh.triangles[i + 2]]);
            Assert.True(signed < 0, "triangles run clockwise");
            // Subtracting the negative area adds its size, so the total is the area covered.
            area -= signed;
        }
        return area;
    }

    [Fact]
    public void MeshFromSpriteCoversASquareAndMapsItOntoTheTexture()
    {
        Mesh mesh = MeshFor(new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f));

        // The square outline takes two triangles, six indices, covering its unit area.
        Assert.Equal(6, mesh.triangles.Length);
        Assert.Equal(1f, CoveredArea(mesh), 3);
        // The outline's corners at plus and minus 0.5 are expected to map onto the texture's
        // corners: (0,0) at the first vertex and (1,1) at the opposite one.
        Assert.Equal(new Vector2(0, 0), mesh.uv[0]);
        Assert.Equal(new Vector2(1, 1), mesh.uv[2]);

        // One more frame is expected to destroy the mesh, which Unity's overloaded == then reports
        // as null.
        Engine.Frame();
        Assert.True(mesh == null);
    }

    [Fact]
    public void MeshFromSpriteCoversAConcaveOutlineInEitherWinding()
    {
        // This is an L shape, a 2 by 2 square missing its 1 by 1 top-right quarter, so its area is
        // 3 and its six corners need four triangles.
        var outline = new List<Vector2> { new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 1), new Vector2(1, 1), new Vector2(1, 2), new Vector2(0, 2) };
        Mesh mesh = MeshFor(outline.ToArray());
        Assert.Equal(12, mesh.triangles.Length);
        Assert.Equal(3f, CoveredArea(mesh), 3);

        // Reversed, the outline runs the other way, yet the triangles must still come out
        // clockwise and cover the same area.
        outline.Reverse();
        Assert.Equal(3f, CoveredArea(MeshFor(outline.ToArray())), 3);
    }
}
