[Option]
ICBody = NX12P88A
Client = Quaneno
