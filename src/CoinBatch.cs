/*
 * Places coin formations relative to a position and span width, handing each coin to
 * SpawnEngine.SpawnCoin. SpawnRandomCoins draws a shape from a weighted table, and SpawnCoins
 * sends it to a per-shape method. Line and hex shapes centre on pos plus half the span. Parabola
 * shapes anchor past the span's right end, step leftwards, and then widen the engine's span
 * through AddMaxTrackSpawnSpan. One shared instance is created lazily behind Instance.
 */
using System;
using System.Security;
using UnityEngine;

[Serializable]
public partial class CoinBatch
{
    public const float COIN_SPACING_X = 0.13f;
    public const float COIN_SPACING_Y = 0.13f;

    public const float STANDARD_PARABOLA_A = 0.03f; // Dik etki
    public const float STANDARD_PARABOLA_B = 0.045f; // Açı etkisi

    public const int PARABOLA_HALF_COIN_COUNT = 6;

    public enum SpawnCoinsFunction : byte
    {
        None = 0,

        Line1 = 1,
        Line3 = 2,
        Line5 = 3,
        Hex = 4,
        ParabolaHalfRight = 5,
        Parabola75PRight = 6,

        Count = 7,
    }
}

public partial class CoinBatch
{
    public static CoinBatch _instance;

    public static CoinBatch Instance
    {
        get
        {
            // Created on first access; because _instance is public, assigning it changes what
            // Instance returns.
            if(_instance == null)
            {
                _instance = new CoinBatch();
            }
            return _instance;
        }
    }


    /// <summary>
    /// Weighted by repetition: 20 entries, so Hex (5 entries) is drawn 25% of the time and Line1 (2
    /// entries) 10%.
    /// </summary>
    public static SpawnCoinsFunction[] _spawnCoinsFunctions = 
    {
        SpawnCoinsFunction.Line1,
        SpawnCoinsFunction.Line1,
        SpawnCoinsFunction.Line3,
        SpawnCoinsFunction.Line3,
        SpawnCoinsFunction.Line3,
        SpawnCoinsFunction.Line3,
        SpawnCoinsFunction.Line5,
        SpawnCoinsFunction.Line5,
        SpawnCoinsFunction.Line5,
        SpawnCoinsFunction.Hex,
        SpawnCoinsFunction.Hex,
        SpawnCoinsFunction.Hex,
        SpawnCoinsFunction.Hex,
        SpawnCoinsFunction.Hex,
        SpawnCoinsFunction.ParabolaHalfRight,
        SpawnCoinsFunction.ParabolaHalfRight,
        SpawnCoinsFunction.ParabolaHalfRight,
        SpawnCoinsFunction.Parabola75PRight,
        SpawnCoinsFunction.Parabola75PRight,
        SpawnCoinsFunction.Parabola75PRight
    };
}

public partial class CoinBatch
{
    public void InitCoinBatch()
    {

    }

    public void SpawnRandomCoins(Vector3 pos, float spanW)
    {
        // The integer Range excludes its upper bound, so the index runs 0..19.
        int ranIndex = UnityEngine.Random.Range(0, _spawnCoinsFunctions.Length);
        SpawnCoinsFunction spawnCoinsFunction = _spawnCoinsFunctions[ranIndex];

        SpawnCoins(spawnCoinsFunction, pos, spanW);
    }
    public void SpawnCoins(SpawnCoinsFunction f, Vector3 pos, float spanW)
    {
        // Values without a case, such as None and Count, spawn nothing.
        switch (f)
        {
            case SpawnCoinsFunction.Line1:
                SpawnLine1(pos, spanW);
                break;
            case SpawnCoinsFunction.Line3:
                SpawnLine3(pos, spanW);
                break;
            case SpawnCoinsFunction.Line5:
                SpawnLine5(pos, spanW);
                break;
            case SpawnCoinsFunction.Hex:
                SpawnHex(pos, spanW);
                break;
            case SpawnCoinsFunction.ParabolaHalfRight:
                SpawnParabolaHalfRight(pos, spanW);
                break;
            case SpawnCoinsFunction.Parabola75PRight:
                SpawnParabola75PRight(pos, spanW);
                break;
        }
    }
    public void SpawnLine1(Vector3 pos, float spanW)
    {
        SpawnEngine se = SpawnEngine.Instance;

        // Centres the shape on the span; with spanW 2 the coins sit at pos.x + 1.
        Vector3 offset = new Vector3(spanW / 2.0f, 0f, 0f);
        se.SpawnCoin(pos + offset);
    }
    public void SpawnLine3(Vector3 pos, float spanW)
    {
        SpawnEngine se = SpawnEngine.Instance;

        Vector3 offset = new Vector3(spanW / 2.0f, 0f, 0f);
        se.SpawnCoin(pos + offset + new Vector3(-COIN_SPACING_X, 0f, 0f));
        se.SpawnCoin(pos + offset);
        se.SpawnCoin(pos + offset + new Vector3(COIN_SPACING_X, 0f, 0f));
    }
    public void SpawnLine5(Vector3 pos, float spanW)
    {
        SpawnEngine se = SpawnEngine.Instance;

        Vector3 offset = new Vector3(spanW / 2.0f, 0f, 0f);
        // Five coins spaced 0.13 apart, from 0.26 left of centre to 0.26 right.
        se.SpawnCoin(pos + offset + new Vector3(-COIN_SPACING_X * 2f, 0f, 0f));
        se.SpawnCoin(pos + offset + new Vector3(-COIN_SPACING_X, 0f, 0f));
        se.SpawnCoin(pos + offset);
        se.SpawnCoin(pos + offset + new Vector3(COIN_SPACING_X, 0f, 0f));
        se.SpawnCoin(pos + offset + new Vector3(COIN_SPACING_X * 2f, 0f, 0f));
    }
    public void SpawnHex(Vector3 pos, float spanW)
    {
        SpawnEngine se = SpawnEngine.Instance;

        Vector3 offset = new Vector3(spanW / 2.0f, 0f, 0f);
        Vector3 actualPos = pos + offset;

        // The centre column has three coins at heights 0, 0.13 and 0.26.
        se.SpawnCoin(actualPos);
        actualPos.y += COIN_SPACING_Y;
        se.SpawnCoin(actualPos);
        actualPos.y += COIN_SPACING_Y;
        se.SpawnCoin(actualPos);

        actualPos = pos + offset;
        actualPos.x -= COIN_SPACING_X;
        // Side columns start half a step up, at 0.065 and 0.195, so they sit between the centre
        // coins and give seven coins in all.
        actualPos.y += COIN_SPACING_Y * 0.5f;
        se.SpawnCoin(actualPos);
        actualPos.y += COIN_SPACING_Y;
        se.SpawnCoin(actualPos);

        actualPos = pos + offset;
        actualPos.x += COIN_SPACING_X;
        actualPos.y += COIN_SPACING_Y * 0.5f;
        se.SpawnCoin(actualPos);
        actualPos.y += COIN_SPACING_Y;
        se.SpawnCoin(actualPos);
    }
    public void SpawnParabolaHalfRight(Vector3 pos, float spanW)
    {
        float a = STANDARD_PARABOLA_A;
        float b = STANDARD_PARABOLA_B;
        float c = 0.975f;

        SpawnEngine se = SpawnEngine.Instance;
        Vector3 origin = pos;
        // The anchor is 0.65 past the span end, which is five coin steps, and 0.975 up.
        origin.x += spanW + 0.65f;
        origin.y += c;

        Vector3 cp = origin;
        for (int i = 0; i < PARABOLA_HALF_COIN_COUNT; ++i)
        {
            float x = i;
            // The drop grows as 0.03·i² + 0.045·i: 0, 0.075, 0.21, 0.405, 0.66, 0.975. The last
            // coin (i=5) lands at x = pos.x + spanW and y = pos.y, where the arc meets the span.
            float y = x * x * a + x * b;

            cp.x = origin.x - (x * COIN_SPACING_X);
            cp.y = origin.y - y;

            se.SpawnCoin(cp);
        }

        // 0.78 is six coin steps (6 × 0.13), the width the arc covers.
        se.AddMaxTrackSpawnSpan(0.78f);
    }
    public void SpawnParabola75PRight(Vector3 pos, float spanW)
    {
        float a = STANDARD_PARABOLA_A;
        float b = STANDARD_PARABOLA_B;
        float c = 0.975f;

        SpawnEngine se = SpawnEngine.Instance;
        Vector3 origin = pos;
        origin.x += spanW + 0.65f;
        origin.y += c;

        Vector3 cp = origin;
        for (int i = 0; i < PARABOLA_HALF_COIN_COUNT; ++i)
        {
            float x = i;
            float y = x * x * a + x * b;

            cp.x = origin.x - (x * COIN_SPACING_X);
            cp.y = origin.y - y;

            se.SpawnCoin(cp);

            // Integer division gives 3, so only i = 1 and 2 get a mirrored coin to the right of
            // the anchor, at the same drop. That adds two coins for eight in total.
            if(i > 0 && i < (PARABOLA_HALF_COIN_COUNT / 2))
            {
                Vector3 tcp = cp;
                tcp.x = origin.x + (x * COIN_SPACING_X);
                se.SpawnCoin(tcp);
            }
        }

        // Twice the half-arc width of 0.78.
        se.AddMaxTrackSpawnSpan(1.56f);
    }
}

public partial class CoinBatch
{
    public const float COIN_WAVE_AMPLITUDE = 0.2f;
    public const float COIN_WAVE_FREQUENCY_SCALE = 4.0f;

    public void SpawnCoinWave(Vector3 pos, float spanW)
    {
        SpawnEngine se = SpawnEngine.Instance;
        Vector3 origin = pos;

        // Starts at pos.x with no half-span centring and steps by the coin spacing while below
        // spanW. With spanW 0.5, coins fall at offsets 0, 0.13, 0.26 and 0.39. A spanW of zero or
        // less spawns no coins.
        for(float offset = 0; offset < spanW; offset += COIN_SPACING_X)
        {
            // Height follows sin(offset·4)·0.2, so one full wave spans about 1.57 units of offset,
            // with peaks 0.2 above and below pos.y.
            Vector3 cp = new Vector3(origin.x + offset, origin.y + Mathf.Sin(offset * COIN_WAVE_FREQUENCY_SCALE) * COIN_WAVE_AMPLITUDE, origin.z);

            se.SpawnCoin(cp);
        }

        // The full spanW is added even when the loop spawned nothing.
        se.AddMaxTrackSpawnSpan(spanW);
    }
}
