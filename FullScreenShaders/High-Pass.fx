// High-pass filter: the centre texel times 8 less its 8 neighbours, one texel apart.
float2 texelSize;
sampler2D frame : register(s0);

float4 HighPass(float2 uv : TEXCOORD0) : COLOR0
{
	float4 sum = 8 * tex2D(frame, uv);
	for (int x = -1; x <= 1; x++)
		for (int y = -1; y <= 1; y++)
			if (x != 0 || y != 0)
				sum -= tex2D(frame, uv + float2(x, y) * texelSize);
	return float4(sum.rgb, 1);
}

technique HighPassTechnique
{
	pass P0
	{
		PixelShader = compile ps_2_0 HighPass();
	}
}
